/*
 * Runs the title screen as a two-step menu. The first group picks start, highscores or replay,
 * which sets menuType, and GoToNextStep then shows the game-mode group. There the Normal or
 * Sequence button opens the instruction panel, the highscore board or the replay board, with this
 * script set as the panel's handler so it receives the dismiss callbacks. When the instruction
 * panel has dismissed, the Game scene loads. Every screen change also types new help text through
 * a HOTween tween, and the sound toggles keep the option sprites in step with SoundManager's mute
 * flags.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class ABLSceneTitle : MonoBehaviour, IABLLocalHighscoreBoard, IABLReplayBoard, IABLAlertBox, IABLInstruction
{
	/// <summary>
	/// This is static so another scene can set it before loading this one; Start reads it once and
	/// clears it so a later reload does not fade again.
	/// </summary>
	public static bool fadeFromBlack = false;
	
	#region Data Structure
	public enum MENU_TYPE
	{
		GAME, HIGHSCORE, REPLAY,
	}
	#endregion
	
	#region Variable Declarations
	/// <summary>
	/// The first-menu buttons set this, and the mode buttons, HideCredits and PressBackToGameMode
	/// read it to choose which panel or help text applies.
	/// </summary>
	public MENU_TYPE menuType = MENU_TYPE.GAME;
	public ABLAlertBox alertBoxPrefab;
	public tk2dSprite blackFade;
	public GameObject credits;
	public GameObject firstMenuGroup;
	public GameObject gameModeGroup;
	public GameObject gameLogo;
	public ABLInstruction instruction;
	public ABLLocalHighScoreBoard highscoreBoard;
	public ABLReplayBoard replayBoard;
	public tk2dAnimatedSprite btnBGM, btnSE;
	public tk2dTextMesh helpText;
	private string _helpTextContent;
	private readonly string HELP_TEXT_MAIN = ">Tap a button to select";
	private readonly string HELP_TEXT_START = ">START\n>Select a game mode";
	private readonly string HELP_TEXT_HIGHSCORE = ">HIGHSCORES\n>Select a game mode";
	private readonly string HELP_TEXT_CREDITS = ">CREDITS\n>Tap to return";
	private readonly string HELP_TEXT_HIGHSCORE_NORMAL = ">NORMAL MODE\n>Tap to return";
	private readonly string HELP_TEXT_HIGHSCORE_SEQUENCE = ">SEQUENCE MODE\n>Tap to return";
	private readonly string HELP_TEXT_REPLAY = ">REPLAY\n>Select a game mode";

	public string seClick, seCancel;
	/// <summary>
	/// This is 0 while the first menu group shows and 1 after GoToNextStep shows the game-mode
	/// group; HideCredits relies on it to restore the right group.
	/// </summary>
	protected int menuStep = 0;
	#endregion
	
	#region Utilities
	public void Start()
	{
		if(fadeFromBlack)
		{
			fadeFromBlack = false;
			
			blackFade.gameObject.SetActiveRecursively(true);
			
			// Tweens the overlay's colour to transparent black over one second, and CompleteFadeIn
			// then destroys the overlay object.
			HOTween.To(blackFade, 1f, new TweenParms ()
			           .Prop("color", new Color(0f,0f,0f,0f))
			           .OnComplete( new TweenDelegate.TweenCallbackWParms (CompleteFadeIn))
			           );
		}
		
		UpdateOptionGraphics();
		HelpTextContent = HELP_TEXT_MAIN;
		ABLSceneGame.ClearTempSave();
		SoundManager.Instance.PlayBGM("title");

		// On web player builds the GameCenter button is hidden, the credits button takes its
		// place, the replay button is destroyed and the main button group moves down 24 units.
		if (Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.OSXWebPlayer) 
		{
			// let's hack the credit button
			Debug.Log("WebPlayer");
			GameObject gamecenter = GameObject.Find("ButtonGameCenter");
			Vector3 gamecenterLocation = gamecenter.transform.position;
			gamecenter.SetActiveRecursively(false);
			
			GameObject credit = GameObject.Find("ButtonCredits");
			credit.transform.position = gamecenterLocation;
			
			GameObject replay = GameObject.Find("Btn_Replay");
			GameObject.Destroy(replay);
			
			// we then push a little bit the main button
			GameObject.Find("Buttons_MainTitle").transform.Translate(new Vector3(0, -24, 0));
		}
	}
	
	public void CompleteFadeIn(TweenEvent e)
	{
		GameObject.Destroy(blackFade.gameObject);
	}
	
	public void ShowLeaderBoard()
	{
		ABLLeaderBoard.ShowLeaderboard();
	}
	
	public void ShowCredits()
	{
		PlayClickAudio();
		// Hides both menu groups, not only the visible one, so HideCredits must use menuStep to
		// know which to bring back.
		gameLogo.SetActiveRecursively(false);
		firstMenuGroup.SetActiveRecursively(false);
		gameModeGroup.SetActiveRecursively(false);
		credits.SetActiveRecursively(true);
		HelpTextContent = HELP_TEXT_CREDITS;
	}
	
	public void HideCredits()
	{
		PlayCancelAudio();
		credits.SetActiveRecursively(false);
		gameLogo.SetActiveRecursively(true);
		// Returns to the group that was showing before credits opened; in the mode group, menuType
		// picks the matching help text.
		if(menuStep == 0) {
			firstMenuGroup.SetActiveRecursively(true);
			HelpTextContent = HELP_TEXT_MAIN;
		}
		else {
			gameModeGroup.SetActiveRecursively(true);
			switch (menuType) {
			case MENU_TYPE.GAME:
				HelpTextContent = HELP_TEXT_START;
				break;
			case MENU_TYPE.HIGHSCORE:
				HelpTextContent = HELP_TEXT_HIGHSCORE;
				break;
			case MENU_TYPE.REPLAY:
				HelpTextContent = HELP_TEXT_REPLAY;
				break;
			}
		}
	}
	
	public void PressStartButton()
	{
		menuType = MENU_TYPE.GAME;
		PlayClickAudio();
		GoToNextStep();
		HelpTextContent = HELP_TEXT_START;
		// inputMode is a static on ABLSceneGame, so the value chosen here still holds once the
		// Game scene is loaded.
		ABLSceneGame.inputMode = ABLSceneGame.InputMode.Manual;
	}
	
	public void PressHighScoreButton()
	{
		menuType = MENU_TYPE.HIGHSCORE;
		PlayClickAudio();
		GoToNextStep();
		HelpTextContent = HELP_TEXT_HIGHSCORE;
	}
	
	public void PressReplayButton()
	{
		HelpTextContent = HELP_TEXT_REPLAY;
		menuType = MENU_TYPE.REPLAY;
		PlayClickAudio();
		GoToNextStep();
		ABLSceneGame.inputMode = ABLSceneGame.InputMode.Replay;
	}
	
	public void PressBackButton()
	{
		menuStep = 0;
		HelpTextContent = HELP_TEXT_MAIN;
		PlayCancelAudio();
		firstMenuGroup.SetActiveRecursively(true);
		gameModeGroup.SetActiveRecursively(false);
	}
	
	public void PressBackToGameMode()
	{
		PlayCancelAudio();
		// Only the highscore case is handled, so for GAME or REPLAY this call just plays the
		// cancel sound.
		switch (menuType) {
		case MENU_TYPE.HIGHSCORE:
			gameLogo.SetActiveRecursively(true);
			highscoreBoard.gameObject.SetActiveRecursively(false);
			gameModeGroup.SetActiveRecursively(true);
			HelpTextContent = HELP_TEXT_HIGHSCORE;
			break;
		}
	}
	
	public void PressNormalModeButton()
	{
		PlayClickAudio();
		switch (menuType) {
		case MENU_TYPE.GAME:
			ABLSceneGame.gameMode = ABLSceneGame.GameMode.Arcade;
			// The game mode is stored statically for the Game scene, and the instruction panel
			// reports back here, where its dismissal leads to loading that scene.
			instruction.handler = this;
			instruction.gameObject.SetActiveRecursively(true);
			break;
		case MENU_TYPE.HIGHSCORE:
			highscoreBoard.gameMode = ABLSceneGame.GameMode.Arcade;
			highscoreBoard.gameObject.SetActiveRecursively(true);
			highscoreBoard.handler = this;
			highscoreBoard.ChangeButtonToClose();
			break;
		case MENU_TYPE.REPLAY:
			replayBoard.gameMode = ABLSceneGame.GameMode.Arcade;
			replayBoard.gameObject.SetActiveRecursively(true);
			replayBoard.handler = this;
			break;
		default:
			break;
		}
	}
	
	public void PressSequenceModeButton()
	{
		// While Sequence mode is locked, no panel opens and only the cancel sound plays.
		if (ABLGameProfile.IsSequenceModeUnlock) {
			PlayClickAudio();
			switch (menuType) {
			case MENU_TYPE.GAME:
				ABLSceneGame.gameMode = ABLSceneGame.GameMode.Sequence;
				instruction.handler = this;
				instruction.gameObject.SetActiveRecursively(true);
				break;
			case MENU_TYPE.HIGHSCORE:
				highscoreBoard.gameMode = ABLSceneGame.GameMode.Sequence;
				highscoreBoard.gameObject.SetActiveRecursively(true);
				highscoreBoard.handler = this;
				highscoreBoard.ChangeButtonToClose();
				break;
			case MENU_TYPE.REPLAY:
				replayBoard.gameMode = ABLSceneGame.GameMode.Sequence;
				replayBoard.gameObject.SetActiveRecursively(true);
				replayBoard.handler = this;
				break;
			default:
				break;
			}
		}
		else {
			PlayCancelAudio();
		}
	}
	
	public void ToggleBGM()
	{
		PlayClickAudio();
		SoundManager.Instance.IsMusicMute = !SoundManager.Instance.IsMusicMute;
		UpdateOptionGraphics();
	}
	
	public void ToggleSE()
	{
		// The mute flag flips before the click is requested, which is the reverse of ToggleBGM's
		// order.
		SoundManager.Instance.IsSoundMute = !SoundManager.Instance.IsSoundMute;
		PlayClickAudio();
		UpdateOptionGraphics();
	}
	
	public void GoToNextStep()
	{
		menuStep = 1;
		gameModeGroup.SetActiveRecursively(true);
		firstMenuGroup.SetActiveRecursively(false);	
	}
	
	private void UpdateOptionGraphics()
	{
		// For both buttons, frame 0 shows the muted state and frame 1 the unmuted one.
		btnBGM.SetFrame(SoundManager.Instance.IsMusicMute ? 0 : 1);
		btnSE.SetFrame(SoundManager.Instance.IsSoundMute ? 0 : 1);
	}
	
	private void PlayClickAudio()
	{
		SoundManager.Instance.PlaySE(seClick);
	}
	
	private void PlayCancelAudio()
	{
		SoundManager.Instance.PlaySE(seCancel);
	}
	#endregion
	
	/// <summary>
	/// This setter is write-only. It clears the label and kills any running tween on it, so the
	/// previous message stops, then tweens the text to the new string at 0.025 seconds per
	/// character. For example, HELP_TEXT_MAIN has 23 characters and takes 0.575 seconds.
	/// </summary>
	public string HelpTextContent
	{
		set
		{
			helpText.text = string.Empty;
			HOTween.Kill(helpText);
			HOTween.To( helpText, value.Length * 0.025f,new TweenParms ()
			           .NewProp("text", value)
			           .OnUpdate(new TweenDelegate.TweenCallbackWParms (UpdateHelpText))
			           .Ease(EaseType.Linear)
			           );
		}
	}
	
	public void UpdateHelpText(TweenEvent e)
	{
		// Runs on every tween update and commits the changed text so the label's mesh shows each
		// step.
		helpText.Commit();
	}
	
	public void CreateAlertBox()
	{
		// The instance is created at runtime with this scene as its handler, so its button presses
		// arrive at OnDismissWithButtonClick.
		ABLAlertBox alert = Instantiate(alertBoxPrefab) as ABLAlertBox;
		alert.title = "Confirm";
		alert.message = "Would you like to buy\n 1 Replay Slot for $0.99?";
		alert.AddButton("Yes");
		alert.AddButton("Cancel");
		alert.handler = this;
	}
	
	public void OnDismissWithButtonClick (ABLAlertBox alertBox, int buttonIndex)
	{
		if(buttonIndex == 1) {
			CreateAlertBox();
		}
	}
	
	public void OnABLInstructionWillDismiss (ABLInstruction obj)
	{
		// Fades the title music over half a second and hides the menu while the panel closes; the
		// level load waits for the did-dismiss callback.
		SoundManager.Instance.FadeOutBGM(0.5f);
		
		gameLogo.SetActiveRecursively(false);
		gameModeGroup.SetActiveRecursively(false);
		firstMenuGroup.SetActiveRecursively(false);
	}
	
	public void OnABLInstructionDidDismiss (ABLInstruction instruction)
	{
		Application.LoadLevel("Game");
	}
	
	public void OnLocalHighscoreBoardWillDismiss (ABLLocalHighScoreBoard board)
	{

	}

	public void OnLocalHighscoreBoardDidDismiss (ABLLocalHighScoreBoard board)
	{

	}
	
	public void OnReplayBoardWillDismiss (ABLReplayBoard board)
	{
	}
	
	public void OnReplayBoardDidDismiss (ABLReplayBoard board)
	{
	}
}
