/*
 * A popup that lists the ten local high scores for one game mode over a dimmed backdrop, sliding
 * the panel in from above and back out. Start builds the rows once; each later enable reloads them
 * from ABLLocalHighScore and highlights highlightEntryNumber. The button either closes the board
 * or, when it shows the Next sprite, opens an alert offering to save a replay, which leads to an
 * ABLReplayBoard on Yes. The handler is told before and after the board dismisses.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Holoville.HOTween;

public class ABLLocalHighScoreBoard : MonoBehaviour, IABLReplayBoard, IABLAlertBox {

	public ABLAlertBox alertPrefab;
	public ABLReplayBoard replayBoardPrefab;
	public GameObject darkScreen;
	public GameObject panel;
	public ABLHighScoreEntry entryPrefab;
	public ABLSceneGame.GameMode gameMode;
	
	public tk2dSprite button;
	public tk2dSprite modeSprite;
	
	List<ABLHighScoreEntry> entries;
	public IABLLocalHighscoreBoard handler;
	public int highlightEntryNumber = -1;
	
	protected bool isHiding;
	protected int alertStep; // step 0 : idle, step 1: alert to save replay, step2: going to play
	
	/// <summary>
	/// Rows are placed 26 units apart starting at y=120, so the tenth row sits at y=-114.
	/// </summary>
	void Start() {
    	// Create Highscore Entries if not created yet
    	if (entries == null) {
    		entries = new List<ABLHighScoreEntry>();
    		for (int i = 0; i < 10; i++) {
				ABLHighScoreEntry entry = Object.Instantiate(entryPrefab) as ABLHighScoreEntry;
				entry.transform.parent = panel.transform;
				entry.transform.localPosition = new Vector3(0, 120 - 26 * i, -1);
				entries.Add(entry);
			}
		}
		
		Show();
		RefreshBoard();
	}
	
	/// <summary>
	/// On first activation, Unity calls OnEnable before Start, while entries is still null, so
	/// Start does the first show and refresh; later re-enables do it here.
	/// </summary>
	public void OnEnable()
	{
		if (entries != null) // first time when created
		{
			Show();
			RefreshBoard();
		}
	}
	
	/// <summary>
	/// All ten rows are blanked first, so rows past the stored list show dashes. The stored list
	/// must hold at most ten entries, because each index addresses a row directly.
	/// highlightEntryNumber is zero-based, like SubmitScore's result, so -1 highlights nothing.
	/// </summary>
	public void RefreshBoard() {
		// first update entries with blank data
		for (int i = 0; i < 10; i++) {
			entries[i].SetEntry(i + 1, null);
		}
		
		// Get first 10 highscores	
		ArrayList arrayList = ABLLocalHighScore.GetHighScore(gameMode);
		for (int i = 0; i < arrayList.Count; i++) {			
			entries[i].SetEntry(i + 1, arrayList[i] as Hashtable);
			if (i == highlightEntryNumber)  // we got it yaa.
			{
				entries[i].HighlightEntry();
			}
		}
		
		if (gameMode == ABLSceneGame.GameMode.Arcade)
		{
			modeSprite.spriteId = modeSprite.GetSpriteIdByName("GUI_HighScoresAndReplay_Header_Normal");
		} else {
			modeSprite.spriteId = modeSprite.GetSpriteIdByName("GUI_HighScoresAndReplay_Header_Sequence");
		}
	}
	
	/// <summary>
	/// isHiding stops a second call from starting more tweens. The panel slides up to y=440, the
	/// backdrop fades to clear, and FinishHiding runs when the slide ends.
	/// </summary>
	public void Hide() {
		if (!isHiding) {
			isHiding = true;
			
			if (handler != null) {
				handler.OnLocalHighscoreBoardWillDismiss(this);
			}
			
			HOTween.To(panel.transform, 0.5f, new TweenParms()
				.Prop("localPosition", new Vector3(0, 440, panel.transform.localPosition.z))
				.Ease(EaseType.EaseOutQuad)
				.OnComplete(FinishHiding)
				);
			
			HOTween.To(darkScreen.renderer.material, 0.5f, new TweenParms().Prop("color", new Color(0, 0, 0, 0)));
		}
	}
	
	/// <summary>
	/// If the panel is at or below y=0, From tweens animate it in from y=440 with a clear backdrop
	/// toward its current state. Otherwise To tweens move it down to y=0 and darken the backdrop to
	/// 0.75 alpha.
	/// </summary>
	public void Show() {		
		isHiding = false;
		// Already appeared
		if (panel.transform.localPosition.y <= 0) {
			HOTween.From(panel.transform, 0.5f, new TweenParms()
				.Prop("localPosition", new Vector3(0, 440, panel.transform.localPosition.z))
				.Ease(EaseType.EaseOutQuad));
	
			HOTween.From(darkScreen.renderer.material, 0.5f, new TweenParms().Prop("color", new Color(0, 0, 0, 0)));
			
		} else {
			HOTween.To(panel.transform, 0.5f, new TweenParms()
				.Prop("localPosition", new Vector3(0, 0, panel.transform.localPosition.z))
				.Ease(EaseType.EaseOutQuad));
			
			HOTween.To(darkScreen.renderer.material, 0.5f, new TweenParms().Prop("color", new Color(0, 0, 0, 0.75f)));
		}
	}
	
	/// <summary>
	/// The button's current sprite sets its role, through ChangeButtonToNext or
	/// ChangeButtonToClose: Next opens the save-replay alert with this board as its handler, and
	/// any other sprite closes the board.
	/// </summary>
	public void ButtonPressed() {
		if (button.spriteId == button.GetSpriteIdByName("GUI_HighScores_Menu_Next")) {
			SoundManager.Instance.PlaySE("decide");
			
			ABLAlertBox alertBox = (Object.Instantiate(alertPrefab) as ABLAlertBox);
			alertBox.handler = this;
			alertBox.title = "Save Replay";
			alertBox.message = "Do you want to\nsave a replay?";
			alertBox.AddButton("Yes");
			alertBox.AddButton("No");
			
		} else {
			SoundManager.Instance.PlaySE("cancel");
			Hide();
		}
	}
	
	/// <summary>
	/// Runs when Hide's slide ends. Deactivating the object means a later reactivation runs
	/// OnEnable again, which shows and refreshes the board.
	/// </summary>
	public void FinishHiding(TweenEvent evt) {		
		if (handler != null) {
			handler.OnLocalHighscoreBoardDidDismiss(this);
		}
		
		gameObject.SetActiveRecursively(false);
	}
	
	public void ChangeButtonToNext()
	{
		button.spriteId = button.GetSpriteIdByName("GUI_HighScores_Menu_Next");
	}
	
	public void ChangeButtonToClose()
	{
		button.spriteId = button.GetSpriteIdByName("GUI_HighScores_Menu_Close");
	}
	
	/// <summary>
	/// Index 0 is "Yes", the first button added in ButtonPressed. Yes moves this board to z=1000
	/// and opens a replay board in Save mode for the same game mode, with alertStep set to 1. No
	/// plays the cancel sound and hides the board.
	/// </summary>
	public void OnDismissWithButtonClick(ABLAlertBox alertBox, int buttonIndex) {
		if (buttonIndex == 0)
		{
			SoundManager.Instance.PlaySE("decide");
			transform.localPosition = new Vector3(0, 0, 1000);
			ABLReplayBoard replayBoard = Object.Instantiate(replayBoardPrefab) as ABLReplayBoard;
			replayBoard.gameObject.SetActive(true);
			replayBoard.mode = ABLReplayBoard.Mode.Save;
			replayBoard.gameMode = this.gameMode;
			replayBoard.handler = this;
			alertStep = 1;
		} else {
			SoundManager.Instance.PlaySE("cancel");
			Hide();
		}
	}
	
	public void OnReplayBoardWillDismiss(ABLReplayBoard board) {
		
	}
	
	/// <summary>
	/// The handler is told that this board has dismissed without Hide being run, so no slide-out
	/// plays and the object is left active at z=1000.
	/// </summary>
	public void OnReplayBoardDidDismiss(ABLReplayBoard board) {
		handler.OnLocalHighscoreBoardDidDismiss(this);
	}
}
