/*
 * Shows a panel of replay slots for one game mode and acts on the slot the player picks. On first
 * start it builds one row per slot, fills the rows from the mode's stored replay list, and slides
 * the panel in with tweens. In Save mode, confirming a row saves the latest replay into that slot
 * and loads the Title scene. In Playback mode, it passes the slot's replay to the Game scene.
 * Opening a prompt sets alertType and selectedSlot, and OnDismissWithButtonClick reads them later.
 * Hide warns the handler before the slide-out, and FinishHiding tells it again after the
 * slide-out, then deactivates the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;

/// <summary>
/// The board receives row presses through OnReplayEntrySelected and prompt answers through
/// OnDismissWithButtonClick, then reports its own dismissal to handler.
/// </summary>
public class ABLReplayBoard : MonoBehaviour, IABLReplayEntry, IABLAlertBox {
    public enum Mode {
        Save, Playback
    }
    
    public enum AlertType {
        Purchase, Save, Load, Overwrite
    }
    
    public GameObject darkScreen;
    public GameObject panel;
    public ABLReplayEntry entryPrefab;
    /// <summary>
    /// Mode decides whether filled rows show a play or a save button, and which prompt a row press
    /// opens.
    /// </summary>
    public ABLReplayBoard.Mode mode;
    /// <summary>
    /// The game mode picks the unlocked slot count, the replay list file and the header sprite.
    /// </summary>
    public ABLSceneGame.GameMode gameMode;
    public ABLAlertBox alertPrefab;
    public tk2dSprite modeSprite;
    public tk2dSprite button;
    public tk2dSprite getMoreButton;
    public NowLoadingView nowLoadingViewPrefab;
    /// <summary>
    /// The Swarm callbacks read this field when they finish, rather than a local copy, to close the
    /// loading view.
    /// </summary>
    private NowLoadingView nowLoadingView;
    
    private List<ABLReplayEntry> entries;
    public IABLReplayBoard handler;

    /// <summary>
    /// This flag keeps repeated Hide calls from starting a second slide-out. Show clears it.
    /// </summary>
    protected bool isHiding;
    protected AlertType alertType;
    /// <summary>
    /// Holds the zero-based slot key of the row pressed last, for use when its prompt is answered.
    /// </summary>
    protected int selectedSlot;

    /// <summary>
    /// The ten entry rows are built only once, 26 units apart starting at y=120. Later activations
    /// go through OnEnable.
    /// </summary>
    private IEnumerator Start() {
        if (entries == null) {
            entries = new List<ABLReplayEntry>();
            for (int i = 0; i < ABLReplaySlotManager.MAX_SLOTS; i ++) {
                // Row positions step down by 26 from y=120, so row 0 sits at 120 and row 9 at 120
                // - 234 = -114.
                var singleEntry = Instantiate(entryPrefab) as ABLReplayEntry;
                singleEntry.transform.parent = panel.transform;
                singleEntry.transform.localPosition = new Vector3(0, 120 - 26 * i, -1);
                // Each row reports its presses back to this board.
                singleEntry.handler = this;
                entries.Add(singleEntry);
            }
        }
        // The first activation is shown here, because OnEnable skips it while entries is still
        // null.
        Show();
        RefreshBoard();
        return null;
    }

    public void OnEnable() {
        // entries is null on the first enable before Start runs, so this check leaves the first
        // show to Start.
        if (entries != null) {
            Show();
            RefreshBoard();
        }
    }

    public void RefreshBoard() {
        for (int i = 0; i < entries.Count; i ++ ) {
            entries[i].SetEntry(i + 1, mode);
            // Every row is reset to empty first. Rows past the unlocked count are hidden.
            if (i >= ABLReplaySlotManager.NumberOfAvailableSlots(gameMode)) {
                entries[i].gameObject.SetActiveRecursively(false);
            } else {
                entries[i].gameObject.SetActiveRecursively(true);
            }
        }
        
        // GetReplayList returns null when the mode's list file does not exist, so a mode with no
        // saves leaves every row empty.
        var replays = ABLReplaySlotManager.GetReplayList(gameMode);
        if (replays != null) {
            // Only keys below the unlocked count are read, so with 3 unlocked slots only keys 0, 1
            // and 2 can fill a row.
            for (int i = 0; i < ABLReplaySlotManager.NumberOfAvailableSlots(gameMode); i ++ ) {
                // The stored replay list maps a zero-based slot to a file name, and the row label
                // uses slot+1.
                if (replays.ContainsKey(i)) {
                    // The row label stays one-based while the key stays zero-based.
                    entries[i].SetEntry(i + 1, mode, replays[i]);
                    if (mode == Mode.Playback) {
                        entries[i].ChangeButtonToPlay();
                    } else {
                        entries[i].ChangeButtonToSave();
                    }
                }
            }
        }
        
        if (gameMode == ABLSceneGame.GameMode.Arcade) {
            modeSprite.spriteId = modeSprite.GetSpriteIdByName("GUI_HighScoresAndReplay_Header_Normal");
        } else {
            modeSprite.spriteId = modeSprite.GetSpriteIdByName("GUI_HighScoresAndReplay_Header_Sequence");
        }
        
        // With no unlocked slots, the purchase prompt opens at once.
        if (ABLReplaySlotManager.NumberOfAvailableSlots(gameMode) <= 0) {
            // This check runs on every refresh, so each Show or unlock that leaves zero slots
            // opens the prompt again.
            GetMoreSlotPressed();
        }
    }

    public void Hide() {
        if (!isHiding) {
            isHiding = true;
            if (handler != null) {
                handler.OnReplayBoardWillDismiss(this);
            }
            
            // The panel slides up to y=440, and FinishHiding runs once it arrives.
            HOTween.To(panel.transform, 0.5f,
                       new TweenParms().
                       Prop("localPosition", new Vector3(0, 440, panel.transform.localPosition.z)).Ease(EaseType.EaseOutQuad).
                       OnComplete(FinishHiding));
            // The dark screen fades to fully transparent alongside the panel.
            HOTween.To(darkScreen.renderer.material, 0.5f,
                       new TweenParms().
                       Prop("color", new Color(0f, 0f, 0f, 0f)));
            HOTween.To(getMoreButton.transform, 0.5f,
                       new TweenParms().
                       Prop("localScale", Vector3.zero).
                       Ease(EaseType.EaseOutQuad));
        }
    }

    public void Show() {
        isHiding = false;
        // If the panel is at or below y=0, it slides in from 440. If it is still offscreen, it
        // tweens down to 0.
        if (panel.transform.localPosition.y <= 0) {
            // HOTween.From starts at the given values and tweens back to the current ones, so the
            // panel drops from 440 to where it rests and the screen darkens from transparent.
            HOTween.From(panel.transform, 0.5f,
                         new TweenParms().
                         Prop("localPosition", new Vector3(0, 440, panel.transform.localPosition.z)).
                         Ease(EaseType.EaseOutQuad));
            HOTween.From(darkScreen.renderer.material, 0.5f,
                         new TweenParms().
                         Prop("color", new Color(0f, 0f, 0f, 0f)));
            // The get-more button only pops in, after a 0.5 s delay, while some slots are still
            // locked. Otherwise it is switched off.
            if (ABLReplaySlotManager.NumberOfAvailableSlots(gameMode) < ABLReplaySlotManager.MAX_SLOTS) {
                HOTween.From(getMoreButton.transform, 0.5f,
                             new TweenParms().
                             Prop("localScale", Vector3.zero).
                             Delay(0.5f).
                             Ease(EaseType.EaseOutBack));
            } else {
                getMoreButton.gameObject.SetActiveRecursively(false);
            }
        } else {
            // This branch covers a panel left offscreen by a previous Hide at y=440. It moves to 0
            // while the screen darkens to alpha 0.75.
            HOTween.To(panel.transform, 0.5f,
                       new TweenParms().
                       Prop("localPosition", new Vector3(0, 0, panel.transform.localPosition.z)).
                       Ease(EaseType.EaseOutQuad));
            HOTween.To(darkScreen.renderer.material, 0.5f,
                       new TweenParms().
                       Prop("color", new Color(0f, 0f, 0f, 0.75f)));
            
            if (ABLReplaySlotManager.NumberOfAvailableSlots(gameMode) < ABLReplaySlotManager.MAX_SLOTS) {
                // Here the button grows to full scale, again after the panel has had 0.5 s to
                // arrive.
                HOTween.To(getMoreButton.transform, 0.5f,
                           new TweenParms().
                           Prop("localScale", new Vector3(1.0f, 1.0f, 1.0f)).
                           Delay(0.5f).
                           Ease(EaseType.EaseOutBack));
            } else {
                getMoreButton.gameObject.SetActiveRecursively(false);
            }
        }
        
        // Asks Swarm whether the player already owns item 533 only when slots are missing, the
        // device is online and the player is logged in.
        if (ABLReplaySlotManager.NumberOfAvailableSlots(gameMode) < ABLReplaySlotManager.MAX_SLOTS &&
            iPhoneSettings.internetReachability != iPhoneNetworkReachability.NotReachable &&
            Swarm.isEnabled() && Swarm.isLoggedIn()) {
                nowLoadingView = Instantiate(nowLoadingViewPrefab) as NowLoadingView;
                nowLoadingView.nowLoadingText = "Check Unlocked Replay Slots";
                // The reply comes back in a callback, which closes the loading view whatever the
                // result.
                SwarmUserInventory.getItemQuantity(533, delegate(int responseData) {
                    nowLoadingView.FinishLoading();
                    if (responseData > 0) {
                        // Owning the item unlocks every slot in every mode, which is the same
                        // result as a purchase.
                        ABLReplaySlotManager.UnlockAllSlots();
                        SoundManager.Instance.PlaySE("pause");
                        // The button is hidden only once this mode has reached MAX_SLOTS.
                        if (ABLReplaySlotManager.NumberOfAvailableSlots(gameMode) >= ABLReplaySlotManager.MAX_SLOTS) {
                            getMoreButton.gameObject.SetActiveRecursively(false);
                        }
                        // The refresh fills the newly unlocked rows and re-checks the zero-slot
                        // prompt.
                        RefreshBoard();
                    }
                });
        }
    }

    /// <summary>
    /// The close button plays the cancel sound and starts the slide-out.
    /// </summary>
    public void ButtonPressed() {
        SoundManager.Instance.PlaySE("cancel");
        Hide();
    }

    /// <summary>
    /// Called when the slide-out tween completes. The handler is told before the object is
    /// deactivated.
    /// </summary>
    public void FinishHiding(TweenEvent evt) {
        if (handler != null) {
            handler.OnReplayBoardDidDismiss(this);
        }
        // The object is deactivated only after the handler has been told, so the next
        // SetActive(true) goes through OnEnable.
        gameObject.SetActiveRecursively(false);
    }

    public void GetMoreSlotPressed() {
        SoundManager.Instance.PlaySE("decide");
        // The answer to this prompt arrives later through OnDismissWithButtonClick, which uses the
        // Purchase type set below.
        var msg = Instantiate(alertPrefab) as ABLAlertBox;
        msg.handler = this;
        msg.title = "Get More Slots";
        msg.message = "Unlock/Restore all\n" + "replay slots for all modes?";
        msg.AddButton("Yes");
        msg.AddButton("No");
        alertType = AlertType.Purchase;
    }
    
    public void OnReplayEntrySelected(int position) {
        SoundManager.Instance.PlaySE("decide");
        // Entries number from 1 and slot keys from 0.
        selectedSlot = position - 1;
        if (mode == Mode.Playback) {
            var msg = Instantiate(alertPrefab) as ABLAlertBox;
            msg.handler = this;
            msg.title = "Confirm";
            msg.AddButton("Yes");
            msg.AddButton("No");
            msg.message = "Watch replay in\n" + "slot number " + position + " ?";
            alertType = AlertType.Load;
        } else {
            var msg = Instantiate(alertPrefab) as ABLAlertBox;
            msg.handler = this;
            msg.title = "Confirm";
            msg.AddButton("Yes");
            msg.AddButton("No");
            // The row's HasData decides between the overwrite prompt and the plain save prompt.
            if (entries[selectedSlot].HasData) {
                msg.message = "Do you want to overwrite\n" + " slot number " +  position + " ?";
                alertType = AlertType.Overwrite;
            } else {
                msg.message = "Do you want to save\n" + "to slot number " +  position + " ?";
                alertType = AlertType.Save;
            }
        }
    }
    
    public void ShowAlertInAppNotAvailable() {
        var msg = Instantiate(alertPrefab) as ABLAlertBox;
        msg.title = "Purchase Fail";
        msg.message = "This feature is not available.";
        msg.AddButton("Close");
    }

    public void InAppPurchaseSwarmAndroid() {
        int itemListingUid = 585;
        nowLoadingView = Instantiate(nowLoadingViewPrefab) as NowLoadingView;
        nowLoadingView.nowLoadingText = "Processing Transaction";
        // Only a response of 1 counts as a successful purchase.
        SwarmStore.purchaseItemListing(itemListingUid, delegate(int responseData) {
            // The loading view is closed before the result is checked, so it goes away on failure
            // too.
            nowLoadingView.FinishLoading();
            Debug.Log (responseData);
            if (responseData == 1) {
                SoundManager.Instance.PlaySE("decide");
                ABLReplaySlotManager.UnlockAllSlots();
                SoundManager.Instance.PlaySE("pause");
                // After a successful purchase, the get-more button disappears once this mode has
                // every slot.
                if (ABLReplaySlotManager.NumberOfAvailableSlots(gameMode) >= ABLReplaySlotManager.MAX_SLOTS) {
                    getMoreButton.gameObject.SetActiveRecursively(false);
                }
                RefreshBoard();
            }
        });
    }
    
    /// <summary>
    /// alertType records which dialog was opened last, so one callback can handle all four prompts.
    /// Button 0 means Yes and button 1 means No.
    /// </summary>
    public void OnDismissWithButtonClick(ABLAlertBox alertBox, int buttonIndex) {
        switch (alertType) {
            case AlertType.Purchase:
                if (buttonIndex == 0) {
                    // Yes only starts the purchase. Unlocking happens later in the purchase
                    // callback.
                    InAppPurchaseSwarmAndroid();
                }
                break;
            case AlertType.Load:
                if (buttonIndex == 0) {
                    SoundManager.Instance.PlaySE("decide");
                    // These static fields carry the input mode, game mode and replay into the Game
                    // scene, because LoadLevel replaces the current scene.
                    ABLSceneGame.inputMode = ABLSceneGame.InputMode.Replay;
                    ABLSceneGame.gameMode = gameMode;
                    // Data reads the full replay from disk at this point, before the scene
                    // changes.
                    ABLSceneGame.replayToWatch = entries[selectedSlot].Data;
                    Application.LoadLevel("Game");
                }
                break;
            case AlertType.Save:
                if (buttonIndex == 0) {
                    SoundManager.Instance.PlaySE("decide");
                    // Saves the replay held in latestReplay. Only a save to an empty slot grants
                    // the achievement; an overwrite does not.
                    ABLReplaySlotManager.SaveToSlot(selectedSlot, gameMode, ABLReplaySlotManager.latestReplay);
                    ABLAchievement.GetAchievement(ABLAchievement.SAVE_REPLAY);
                    Application.LoadLevel("Title");
                }
                break;
            case AlertType.Overwrite:
                if (buttonIndex == 0) {
                    SoundManager.Instance.PlaySE("decide");
                    // SaveToSlot removes the slot's previous files itself, so an overwrite needs
                    // no extra cleanup here.
                    ABLReplaySlotManager.SaveToSlot(selectedSlot, gameMode, ABLReplaySlotManager.latestReplay);
                    Application.LoadLevel("Title");
                }
                break;
        }
        // The cancel sound plays for No in any prompt type, after the switch has already ignored
        // that choice.
        if (buttonIndex == 1) {
            SoundManager.Instance.PlaySE("cancel");
        }
    }
}
