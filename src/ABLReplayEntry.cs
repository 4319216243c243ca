/*
 * Drives one row of a replay list: a place number, plus a date and a score read from a replay's
 * metadata file, and a button that reports the place to handler when pressed. SetEntry fills the
 * row either with dashes or from stored metadata. Data loads the full replay only when it is read.
 */
using UnityEngine;

public class ABLReplayEntry : MonoBehaviour {
    public tk2dTextMesh posLabel;
    public tk2dTextMesh dateLabel;
    public tk2dTextMesh scoreLabel;
    public tk2dSprite button;
    protected int place;
    protected ABLReplayMetadata replayMetaData;
    public IABLReplayEntry handler;

    public void SetEntry(int place, ABLReplayBoard.Mode mode, string entry = null) {
        this.place = place;
        // With place 3 the label shows "3.)".
        posLabel.text = place + ".)";
        if (entry == null) {
            replayMetaData = null;
            dateLabel.text = "-------";
            scoreLabel.text = "-------";
            if (mode == ABLReplayBoard.Mode.Playback) {
                // In playback mode an empty row's button is pushed back to z 1000, while a filled
                // row's button is brought forward to z -1.
                button.transform.localPosition = new Vector3(button.transform.localPosition.x, button.transform.localPosition.y, 1000);
            }
            Commit();
        } else {
            replayMetaData = new ABLReplayMetadata(entry);
            dateLabel.text = replayMetaData.shortDate;
            // "{0:n0}" groups thousands and drops decimals, so 12345 shows as 12,345 under a
            // comma-grouping culture.
            scoreLabel.text = string.Format("{0:n0}", replayMetaData.score);
            button.transform.localPosition = new Vector3(button.transform.localPosition.x, button.transform.localPosition.y, -1);
            Commit();
        }
        // Resets both labels to white, which clears any earlier HighlightEntry green on a reused
        // row.
        dateLabel.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        scoreLabel.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        Commit();
    }
    
    public void HighlightEntry() {
        dateLabel.color = new Color(0.0f, 1.0f, 0.0f, 1.0f);
        scoreLabel.color = new Color(0.0f, 1.0f, 0.0f, 1.0f);
        Commit();
    }
    
    public void Commit() {
        posLabel.Commit();
        dateLabel.Commit();
        scoreLabel.Commit();
    }
    
    public void ChangeButtonToSave() {
        button.spriteId = button.GetSpriteIdByName("GUI_MainMenu_Option_Save");
    }
    
    public void ChangeButtonToPlay() {
        button.spriteId = button.GetSpriteIdByName("GUI_Controller_Button_Play");
    }
    
    public void ButtonPressed() {
        handler.OnReplayEntrySelected(place);
    }
    
    public bool HasData {
        get {
            return replayMetaData != null;
        }
    }
    public ABLReplay Data {
        get {
            // Loads the whole replay file on every read and needs HasData to be true first,
            // because fileName comes from the metadata.
            return new ABLReplay(replayMetaData.fileName);
        }
    }
}
