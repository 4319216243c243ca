/*
 * Runs one play or replay session of a falling-pair gem puzzle. A pair of gems enters the board;
 * the player or a recorded action list moves, rotates, swaps it with a reserve pair, and drops it.
 * Matches are then merged, scored and chained until the board settles. Awake chooses the random
 * seed and the replay session: a new one, one resumed from PlayerPrefs, or a replay to watch.
 * Start rebuilds a resumed board or deals the first pair. Control runs DropSelectedGems,
 * WaitAndCheck, CheckForMatches, EraseTheGroup, and loops back through falls until
 * CheckGameEndCondition either deals the next pair or starts the game-over sequence.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

/// <summary>
/// Implements both board interfaces so the highscore or replay board it spawns can call back here
/// when dismissed.
/// </summary>
public class ABLSceneGame : MonoBehaviour , IABLLocalHighscoreBoard, IABLReplayBoard
{
	/// <summary>
	/// Arcade seeds the generator from the clock; Sequence uses SEQUENCE_SEED and starts
	/// evolutionLevel at 12.
	/// </summary>
	public enum GameMode
	{
		Arcade,
		Sequence
	}
	
	/// <summary>
	/// Static so it can be set before the scene loads; Replay feeds gameplay methods from
	/// replayToWatch instead of touches and keys.
	/// </summary>
	public enum InputMode
	{
		Manual,
		Replay
	}
	
	public enum SceneState
	{
		Wait,
		Control,
		GameOver
	}
	
	/// <summary>
	/// Static, so it outlives scene reloads; Awake overwrites it from the saved mode when a session
	/// is resumed.
	/// </summary>
	public static GameMode gameMode;
	public static InputMode inputMode;
	
	/// <summary>
	/// Flick threshold in world units, scaled by the camera scale. The first gesture of a touch
	/// triggers at 15, and each further move in the same drag needs 30.
	/// </summary>
	private const float FIRST_ACTIVE_DISTANCE = 15.0f;
	private const float DRAG_ACTIVE_DISTANCE = 30.0f;

	
	public ABLLocalHighScoreBoard highscoreBoardPrefab;
	public ABLReplayBoard replayBoardPrefab;
	
	/// <summary>
	/// A fixed seed, so every Sequence game draws the same gem sequence.
	/// </summary>
	public readonly string SEQUENCE_SEED = "ZendeVoAlienBioLabSequenceMode";
	
	public ABLSceneGame.SceneState state;
	
	private int score;
	/// <summary>
	/// Starts at 1 and is set back to 1 whenever a chain ends; it picks the combo sound and the
	/// score multiplier.
	/// </summary>
	private int currentCombo = 1;
	/// <summary>
	/// Highest level reached so far; RandomNextGem only draws levels strictly below it, so the
	/// starting value 2 yields levels 0 and 1.
	/// </summary>
	private int evolutionLevel = 2;

	private bool isControllable;
	/// <summary>
	/// True from a drop until the next pair settles. It keeps the Drop action and the turn-start
	/// snapshot to once per turn, including drops that EraseTheGroup triggers.
	/// </summary>
	protected bool isTurnEnd = true;
	private bool isFlickFinish;
	
	private Vector2 touchStartPos;
	private float activeDistance;

	private UnityRandom urand;
	
	/// <summary>
	/// Always the two active gems on the board. Index order matters to RotateSelectedGems and to
	/// the index-by-index swap with reservedGems.
	/// </summary>
	private List<ABLGem> selectedGems;
	/// <summary>
	/// Either empty or two gems kept off the board at column -1, rows 0 and 1.
	/// </summary>
	private List<ABLGem> reservedGems;
	/// <summary>
	/// The preview pair shown at column columnMaximum, just past the last board column.
	/// </summary>
	private List<ABLGem> nextGems;
	
	/// <summary>
	/// The last frame's axis values, used so a held key or stick fires only once.
	/// </summary>
	private float prevHori = 0f;
	private float prevVert = 0f;
	
	public ABLBoard board;
	public tk2dAnimatedSprite mochitanAnimation;
	public tk2dTextMesh scoreText;
	public tk2dSprite gameOver;
	public ABReportTab reportTab;
	public tk2dAnimatedSprite btnBGM;
	public tk2dAnimatedSprite btnSE;
	public tk2dSprite instruction;
	public tk2dSprite pauseButton;
	public ABReplayControlPanel replayControlPanel;
	
	public string bgmMain;
	public string[] seCombo;
	public string seMove;
	public string seDrop;
	public string seRotate;
	public string seGameOver;
	public string sePause;
	public string seClick;
	
	public GameObject pauseMenu;
	
	/// <summary>
	/// In Manual mode this records actions and per-turn snapshots; in Replay mode it is the source
	/// of seed and actions.
	/// </summary>
	protected ABLReplay replaySession;
	protected bool resumeFromLastSession = false;
	/// <summary>
	/// Stays -1 until the local highscore submission returns a rank.
	/// </summary>
	protected int localHighscoreRank = -1;
	/// <summary>
	/// Consumed and set back to null in Awake, so each replay is watched once per assignment.
	/// </summary>
	public static ABLReplay replayToWatch = null;
	
	protected CameraResizer cameraResizer;
	protected float replayInputTimer = 0;
	/// <summary>
	/// Becomes true at the first turn snapshot and false at game over; only then do pause and quit
	/// write a temp save.
	/// </summary>
	protected bool isReadyToSaveState = false;
	
	/// <summary>
	/// Actions for the current turn in Replay mode, popped one at a time by UpdateReplayInput.
	/// </summary>
	private List<ABLReplay.Action> turnActions;
	#region Life Cycle
	private void Awake () {
		this.selectedGems = new List<ABLGem>();
		this.reservedGems = new List<ABLGem>();
		this.nextGems = new List<ABLGem>();
		
		this.urand = new UnityRandom( Environment.TickCount );
		switch(ABLSceneGame.inputMode){
		case InputMode.Manual:
			// check if there's a saved state to resume
			int tempModeValue = PlayerPrefs.GetInt(ABLReplay.TEMP_MODE_KEY, -1);
			
			if( tempModeValue == -1 ){
				// no save
				string seed;
				if( ABLSceneGame.gameMode == GameMode.Arcade ){
					seed = DateTime.Now.ToString("o");
				}
				else{
					seed = SEQUENCE_SEED;
				}
				// Every gem level comes from MyRandom, so the same seed and call count reproduce
				// the same gems.
				MyRandom.SeedRandom(seed);
				
				replaySession = new ABLReplay();
				replaySession.seed = seed;
			}
			else {
				// resume session
				resumeFromLastSession = true;
				// Restores the saved mode so the resumed game keeps its leaderboard and Sequence
				// rules.
				ABLSceneGame.gameMode = (GameMode)tempModeValue;
				replaySession = new ABLReplay( PlayerPrefs.GetString(ABLReplay.TEMP_STATE_KEY, String.Empty), true );
				// Reseeds with the saved seed; Start then skips the draws already used.
				MyRandom.SeedRandom( replaySession.seed );
			}
			
			this.replayControlPanel.gameObject.SetActiveRecursively(false);
			
		break;
		case InputMode.Replay:
			if( replayToWatch == null ){
				Debug.LogWarning("Didn't set replay file to watch");
				Application.LoadLevel("Title");
			}
			else {
				replaySession = replayToWatch;
				MyRandom.SeedRandom(replaySession.seed);
				replayToWatch = null;
			}
			
			HOTween.From( this.replayControlPanel.transform, 1.0f, new TweenParms().Prop("localPosition",new Vector3(0,-200,-10)).Ease(EaseType.EaseOutQuad));
			// In Replay mode the pause button becomes a close button, matching PauseButtonPress,
			// which returns to the title there.
			this.pauseButton.spriteId = this.pauseButton.GetSpriteIdByName("GUI_Controller_Button_Close");
		break;
		default:
		break;
		}
	}
	
	private void Start () {
		this.cameraResizer = FindObjectOfType(typeof(CameraResizer)) as CameraResizer;
		
		SoundManager.Instance.PlayBGM( this.bgmMain, true, false, 0.5f );
		
		if( resumeFromLastSession ){
			
			resumeFromLastSession = false;
			
			// The temp save is deleted once it is consumed. A new one is written only after
			// isReadyToSaveState is set again at the next turn start.
			ABLSceneGame.ClearTempSave();
			
			// The last snapshot is the state at the start of the turn during which the game was
			// left.
			int lastIndex = replaySession.boardStates.Count - 1;
			
			// skip the random numbers when creating gems previously
			for( int i = 0; i < replaySession.randomCallCount; i++ ){
				// Discards as many RandomNormal draws as the session counted, so gems generated
				// from now on follow the same sequence as before the save.
				MyRandom.RandomNormal(10.0f, 20.0f);				
			}
			this.Score = replaySession.score;
			this.evolutionLevel = replaySession.evolutionLevel;
			this.board.LoadBoardState( replaySession.boardStates[lastIndex] );			
			
			// fill out selectedGems
			this.selectedGems = board.GetSelectedGems();
			
			// fill out reservedGems
			for( int i = 0; i < replaySession.reservedGems[lastIndex].Length; i++ ){
				int gemLevel = replaySession.reservedGems[lastIndex][i];
				// A -1 entry marks an empty reserve slot, so an empty reserve leaves reservedGems
				// empty.
				if( gemLevel != -1 ){
					ABLGem gem = this.board.CreateGem( gemLevel );
					gem.row = -1;
					gem.column = -1;
					
					Vector3 gemPosition = this.board.GetGemPositionAt( i, -1 );
					gem.transform.localPosition = gemPosition;
					
					this.reservedGems.Add( gem );
				}
			}
			
			// fill out nextGems
			for( int i = 0; i < replaySession.nextGems[lastIndex].Length; i++ ){
				int gemLevel = replaySession.nextGems[lastIndex][i];
				
				ABLGem gem = this.board.CreateGem( gemLevel );
				gem.row = -1;
				gem.column = -1;
				
				Vector3 gemPosition = this.board.GetGemPositionAt( i, this.board.columnMaximum );
				gem.transform.localPosition = gemPosition;
				
				this.nextGems.Add( gem );
			}

			// Passing null is fine here because isTurnEnd is still true. The call snapshots the
			// restored turn, starts recording and hands control to the player.
			this.OnGotNextPairOfGems(null);
			
		}
		else {
			// Spawns the preview, then 0.6 s later GetNextPairOfGems moves it onto the board and
			// spawns another.
			GenerateNextPairOfGems();
			Invoke ("GetNextPairOfGems", 0.6f);
			HOTween.To( this.instruction, 0.75f, new TweenParms().Prop("color",new Color(0f,0f,0f,1f)).Delay(1f) );
		}
		
		// Runs after the resume branch too, so Sequence always plays with levels below 12.
		if( gameMode == GameMode.Sequence ){
			evolutionLevel = 12;
		}
		
		UpdateOptionGraphics();
	}
	
	private void OnApplicationPause(){
		if( this.isReadyToSaveState ){
			replaySession.SaveSessionTemp( ABLSceneGame.gameMode );
		}
	}
	
	private void OnApplicationQuit(){
		if( this.isReadyToSaveState ){
			replaySession.SaveSessionTemp( ABLSceneGame.gameMode );
		}
	}
	
	/// <summary>
	/// Removing the mode key makes Awake read -1 and start a fresh session next time.
	/// </summary>
	public static void ClearTempSave(){
		PlayerPrefs.DeleteKey( ABLReplay.TEMP_MODE_KEY);
		PlayerPrefs.DeleteKey( ABLReplay.TEMP_STATE_KEY);
		PlayerPrefs.Save();
	}
	
	private void Update () {
		switch(ABLSceneGame.inputMode){
		case InputMode.Manual:
			if( IsControllable ){
				UpdateManualInput();
			}
			else if( Input.GetMouseButton(0) ){
				this.touchStartPos = Camera.mainCamera.ScreenToWorldPoint( Input.mousePosition );
				this.isFlickFinish = false;
				this.activeDistance = FIRST_ACTIVE_DISTANCE;
			}
			
			break;
		case InputMode.Replay:
			UpdateReplayInput();
			break;
		default:
		break;
		}
	}
	
	/// <summary>
	/// Vertical travel is tested before horizontal, so a diagonal flick drops or rotates. For
	/// example, with activeDistance 15, camera scale 1 and dy = -20, the pair drops. After any
	/// action the start point moves to the finger and the threshold rises to 30, so a continued
	/// drag repeats moves every 30 units.
	/// </summary>
	public void UpdateManualInput(){
	
		// While the report tab is open, touches only reset the start point and trigger nothing.
		if( !this.reportTab.IsShow ){
			if( Input.GetMouseButtonDown(0) ){
				
				this.touchStartPos = Camera.mainCamera.ScreenToWorldPoint( Input.mousePosition );
				this.isFlickFinish = false;
				this.activeDistance = FIRST_ACTIVE_DISTANCE;
			}
			
			if( Input.GetMouseButton(0) && !this.isFlickFinish && this.isControllable ){
				
				Vector3 mousePos = Camera.mainCamera.ScreenToWorldPoint( Input.mousePosition );
				
				float dx = mousePos.x - this.touchStartPos.x;
				float dy = mousePos.y - this.touchStartPos.y;
				float xmag = Mathf.Abs(dx);
				float ymag = Mathf.Abs(dy);
				
				if( ymag  > this.activeDistance * this.cameraResizer.CameraScale.y ){
					if( dy < 0 ){
						this.DropSelectedGems();
					}
					else if( dy > 0 ) {
						this.RotateSelectedGems ();
					}
					isFlickFinish = true;
				}
				
				else if( xmag > this.activeDistance * this.cameraResizer.CameraScale.x ){
					
					if( dx > 0 ){
						this.MoveHorizontal( 1 );
					}
					else if( dx < 0 ) {
						this.MoveHorizontal(-1 );
					}
					isFlickFinish = true;
				}
				if( this.isFlickFinish ){
					
					this.touchStartPos = Camera.mainCamera.ScreenToWorldPoint( Input.mousePosition );
					this.isFlickFinish = false;
					this.activeDistance = DRAG_ACTIVE_DISTANCE;
				}
			}
		}
		else{
			this.touchStartPos = Camera.mainCamera.ScreenToWorldPoint( Input.mousePosition );
			this.isFlickFinish = false;
		}
		
		// Axis actions are edge-triggered: a move fires only when the axis crosses from zero or
		// the other sign. The else-if chain allows at most one keyboard action per frame.
		float hLevel = Input.GetAxis("Horizontal");
		float vLevel = Input.GetAxis("Vertical");

		if ((hLevel < 0) && (prevHori >= 0)){
			MoveHorizontal(-1);
		}
		else if ((hLevel > 0) && (prevHori <= 0)){
			MoveHorizontal(1);
		}
		else if ((vLevel < 0) && (prevVert >= 0)){
			DropSelectedGems();
		}
		else if ((vLevel > 0) && (prevVert <= 0)){
			RotateSelectedGems();
		}
		else if (Input.GetButtonDown("swap")){
			SwitchWithReserve();
		}
		prevHori = hLevel;
		prevVert = vLevel;
	}
	
	/// <summary>
	/// Plays one recorded action per 0.5 s of scaled time, so the speed buttons speed playback up
	/// through Time.timeScale. Subtracting rather than zeroing keeps the leftover time. A Drop sets
	/// State to Wait, so no action is read until OnGotNextPairOfGems loads the next turn's list.
	/// </summary>
	public void UpdateReplayInput(){
		if( this.IsControllable ){
			this.replayInputTimer += Time.deltaTime;
			
			if( this.replayInputTimer >= 0.5f ){
				this.replayInputTimer -= 0.5f;
				
				ABLReplay.Action gameAction = this.turnActions[0];
				this.turnActions.RemoveAt(0);
				
				switch( gameAction ){
				case ABLReplay.Action.MoveLeft:
					MoveHorizontal(-1);
					break;
				case ABLReplay.Action.MoveRight:
					MoveHorizontal(1);
					break;
				case ABLReplay.Action.Swap:
					SwitchWithReserve();
					break;
				case ABLReplay.Action.Rotate:
					RotateSelectedGems();
					break;
				case ABLReplay.Action.Drop:
					DropSelectedGems();
					break;
				}
			}
		}
	}
	#endregion
	
	
	#region Properties
	/// <summary>
	/// Control only unlocks input when it comes from Wait. Wait and GameOver always lock input, and
	/// setting Control while already in Control leaves the flag unchanged.
	/// </summary>
	public ABLSceneGame.SceneState State {
		set{
			if( value == ABLSceneGame.SceneState.Wait ){
				this.isControllable = false;
			}
			else if( this.state == ABLSceneGame.SceneState.Wait && value == ABLSceneGame.SceneState.Control ){
				this.isControllable = true;
			}
			else if( value == ABLSceneGame.SceneState.GameOver ){
				this.isControllable = false;
			}
			state = value;
		}
		get {
			return state;
		}
	}
	#endregion
	
	#region Gameplay
	/// <summary>
	/// The action is recorded before the bounds check, so a blocked move is still recorded and
	/// replays as the same blocked move. Both gems are checked first so the pair moves as a unit.
	/// For example, gems in columns 0 and 1 with space -1 give column -1, and nothing moves.
	/// </summary>
	public void MoveHorizontal( int space ){
		bool canMove = true;
		
		ABLGem gem = null;
		
		switch( inputMode ){
		case InputMode.Manual:
			if( space < 0 ){
				replaySession.RecordAction(ABLReplay.Action.MoveLeft);
			}
			else{
				replaySession.RecordAction(ABLReplay.Action.MoveRight);
			}
			break;
		}
		
		for( int i = 0; i < 2; i++ ){
			gem = selectedGems[i];
			int column = gem.column + space;
			
			if( column < 0 || column >= this.board.columnMaximum ){
				canMove = false;
				break;
			}
		}
		
		if( canMove ){
			SoundManager.Instance.PlaySE( this.seMove );
			for( int i = 0; i < 2; i++ ){
				gem = selectedGems[i];
				int column = gem.column + space;
				int row = gem.row;
				
				this.board.RemoveGem( gem );
				Vector3 targetPosition = this.board.GetGemPositionAt( row, column );
				
				this.board.SetGemAt( gem, row, column );
				
				// Kills any running tween on the gem so the new target is not fought by an older
				// one.
				HOTween.Kill( gem.transform );
				HOTween.To( gem.transform, 0.3f, new TweenParms().NewProp("localPosition", targetPosition ) );
			}
		}
	}
	
	/// <summary>
	/// Also reached through Invoke from EraseTheGroup to settle gaps after merges. isTurnEnd is
	/// already true then, so no second Drop is recorded.
	/// </summary>
	public void DropSelectedGems(){
		if( inputMode == InputMode.Manual && !isTurnEnd ){
			replaySession.RecordAction(ABLReplay.Action.Drop);
			replaySession.EndRecordingAction();
		}
		
		if( this.instruction.enabled ) this.instruction.gameObject.SetActiveRecursively(false);
		this.isTurnEnd = true;
		this.State = SceneState.Wait;
		
		this.selectedGems.Clear();
		// Reports whether anything fell; the drop sound only plays in that case, timed 0.3 s
		// later.
		bool gemsDropped = this.board.MakeGemsFall();
		
		if( gemsDropped ){
			Invoke ("PlayDropSoundEffect", 0.3f);
		}

		StartCoroutine( "WaitAndCheck", 0.3f );
	}
	
	/// <summary>
	/// Rotates the pair a quarter turn by rewriting target cells. Starting from a flat pair gem1
	/// (1,2) and gem2 (1,3), gem1 goes to (0,3). From there gem1 takes gem2's cell (1,3) and gem2
	/// shifts left to (1,2). Next, gem2 goes to (0,3), so four presses cycle. When the lower gem is
	/// in column 0, the other gem moves right instead.
	/// </summary>
	public void RotateSelectedGems(){
		switch( inputMode ){
		case InputMode.Manual:
			replaySession.RecordAction(ABLReplay.Action.Rotate);
			break;
		}
		SoundManager.Instance.PlaySE( this.seRotate );
		ABLGem gem1 = selectedGems[0];
		ABLGem gem2 = selectedGems[1];
		
		int row1 = gem1.row;
		int column1 = gem1.column;
		int row2 = gem2.row;
		int column2 = gem2.column;
			
		if( gem1.row == gem2.row ){
			if( gem1.column < gem2.column ) {
				row1 = 0; column1 = gem2.column;
			}
			else{
				row2 = 0; column2 = gem1.column;
			}
		}
		else {
			if( gem1.row < gem2.row ) {
				if( gem2.column == 0 ){
					row1 = gem2.row; column1 = gem2.column + 1;
				}
				else{
					row1 = gem2.row; column1 = gem2.column;
					column2 -= 1;
				}
			}
			else {
				if( gem2.column == 0 ){
					row2 = gem1.row; column2 = gem1.column + 1;
				}
				else{
					row2 = gem1.row; column2 = gem1.column;
					column1 -= 1;
				}
			}
		}
		
		// Target positions are read before the board cells change, from the new row and column
		// values.
		Vector3 toPosition1 = this.board.GetGemPositionAt( row1, column1 );
		Vector3 toPosition2 = this.board.GetGemPositionAt( row2, column2 );
		
		this.board.RemoveGem( gem1 );
		this.board.RemoveGem( gem2 );
		
		this.board.SetGemAt( gem1, row1, column1 );
		this.board.SetGemAt( gem2, row2, column2 );
		
		HOTween.Kill( gem1.transform );
		HOTween.Kill( gem2.transform );
		
		HOTween.To( gem1.transform, 0.25f, new TweenParms().NewProp( "localPosition", toPosition1 ).Ease( EaseType.EaseOutQuad ) );
		HOTween.To( gem2.transform, 0.25f, new TweenParms().NewProp( "localPosition", toPosition2 ).Ease( EaseType.EaseOutQuad ) );
				
	}
	
	/// <summary>
	/// With an empty reserve, the pair is parked at column -1 and the next pair is dealt. Otherwise
	/// each selected gem trades places with the reserved gem of the same index, and the reserved
	/// gem takes the selected gem's cell.
	/// </summary>
	public void SwitchWithReserve(){
		switch( inputMode ){
		case InputMode.Manual:
			replaySession.RecordAction(ABLReplay.Action.Swap);
			break;
		}
		SoundManager.Instance.PlaySE( this.seRotate );
		
		if( reservedGems.Count <= 0 ){
			for( int i = 0; i < 2; i++ ){
				ABLGem gem = selectedGems[i];
				
				this.board.RemoveGem( gem );
				gem.row = -1;
				gem.column = -1;
				
				Vector3 toPosition = this.board.GetGemPositionAt( i, -1);
				
				this.reservedGems.Add( gem );
				HOTween.Kill( gem.transform );
				HOTween.To( gem.transform, 0.5f, new TweenParms().NewProp("localPosition", toPosition ).Ease(EaseType.EaseOutQuad));
			}
			
			this.selectedGems.Clear ();
			// selectedGems is cleared first because GetNextPairOfGems appends to it.
			this.GetNextPairOfGems();			
		}
		else {
			for( int i = 0; i < 2; i++ ){
				ABLGem g1 = selectedGems[i];
				ABLGem g2 = reservedGems[i];
				
				this.board.SetGemAt( g2, g1.row, g1.column );

				g1.row = -1;
				g1.column = -1;
				
				this.reservedGems[i] = g1;
				this.selectedGems[i] = g2;
				
				Vector3 toPosition1 = this.board.GetGemPositionAt( i, -1);
				Vector3 toPosition2 = this.board.GetGemPositionAt( g2.row, g2.column);
				
				HOTween.Kill( g1.transform );
				HOTween.To( g1.transform, 0.5f, new TweenParms().NewProp("localPosition", toPosition1 ).Ease(EaseType.EaseOutQuad));

				HOTween.Kill( g2.transform );
				HOTween.To( g2.transform, 0.5f, new TweenParms().NewProp("localPosition", toPosition2 ).Ease(EaseType.EaseOutQuad));
			}
		}
			
	}
	
	public void PlayDropSoundEffect(){
		SoundManager.Instance.PlaySE( this.seDrop );
	}
	
	public IEnumerator WaitAndCheck( float waitDuration ){
		yield return new WaitForSeconds( waitDuration );
		
		StartCoroutine( "CheckForMatches" );
	}
	
	/// <summary>
	/// Rejection sampling: it draws from a normal distribution with mean 0 and deviation about
	/// 3.67, floors the draw and takes the absolute value, and retries until the result is below
	/// evolutionLevel. With evolutionLevel 2, -1.3 floors to -2, becomes 2 and is rejected; 0.8
	/// gives 0 and is kept. Each draw is counted for the resume skip.
	/// </summary>
	public int RandomNextGem(){
		int randomLevel = evolutionLevel;
		
		while( randomLevel >= evolutionLevel ){
			randomLevel = Mathf.FloorToInt((float)MyRandom.RandomNormal( 0f, 14.66666667f / 4f));
			
			replaySession.randomCallCount++;
			
			randomLevel = Mathf.Abs(randomLevel);
		}
		
		return randomLevel;
	}
	
	public void GenerateNextPairOfGems(){
		for( int i = 0; i < 2; i++ ){
			ABLGem gem = this.board.CreateGem(RandomNextGem()); 
			nextGems.Add( gem );

			Vector3 gemPosition = this.board.GetGemPositionAt( i, this.board.columnMaximum );
			gem.transform.localPosition = gemPosition;
			gem.transform.localScale = new Vector3(1f, 1f, 1f);
			// From makes the preview gem slide down 48 units into its slot.
			HOTween.From( gem.transform, 0.5f, new TweenParms().NewProp("localPosition", new Vector3( gemPosition.x, gemPosition.y + 48 , 0f ) ) );
		}
	}
	
	/// <summary>
	/// Requires two preview gems and an empty selectedGems. It puts them at row 1, columns 2 and 3,
	/// and spawns a new preview. Both tweens call OnGotNextPairOfGems; isTurnEnd lets only the
	/// first run the turn-start work.
	/// </summary>
	public void GetNextPairOfGems(){
		for( int i = 0; i < 2; i++ ){
			ABLGem gem = this.nextGems[i];
			Vector3 toPosition = this.board.GetGemPositionAt(1,2 + i);
			
			this.board.SetGemAt( gem, 1, 2+i );
			
			HOTween.To( gem.transform, 0.5f, new TweenParms().NewProp("localPosition", toPosition ).Ease(EaseType.EaseOutQuad).OnComplete(OnGotNextPairOfGems) );
			
			this.selectedGems.Add (gem);
			
		}
		this.nextGems.Clear ();
		
		this.GenerateNextPairOfGems();
	}
	
	/// <summary>
	/// No groups means the chain is over: the combo resets and the end check runs at once.
	/// </summary>
	public IEnumerator CheckForMatches(){
		List<List<ABLGem>> groups = this.board.PartitionGemsIntoGroup();
		
		if( groups.Count > 0 ){

			yield return new WaitForSeconds(0.1f);
			EraseTheGroup( groups );
			
		}
		else {
			currentCombo = 1;
			CheckGameEndCondition();
		}
	}
	
	public void EraseTheGroup( List<List<ABLGem>> groups ){
		// The combo sound index is capped at 5, so combo 1 plays index 0 and combos of 6 or more
		// all play index 5.
		SoundManager.Instance.PlaySE( this.seCombo[ Mathf.Min( this.currentCombo-1, 5) ] );
		
		for( int i = 0; i < groups.Count; i++ ){
			List<ABLGem> group = groups[i];
			int gemCount = group.Count;
			
			ABLGemMergeResult mergeResult = this.board.MergeGems( group );
			
			int newGemLevel = mergeResult.level;
			ABLGem newGem = mergeResult.gem;
			
			// Each group scores from the merged gem's level and the group size, then the current
			// combo multiplier is applied.
			int scoreGain = ABLAlgorithm.ScoreGainFrom( newGemLevel , gemCount );
			
			Score += ABLAlgorithm.ApplyCombo(scoreGain, currentCombo);
			
			ABLScorePopupText.Create( this.transform, newGem.transform.localPosition.x, newGem.transform.localPosition.y + 0, gemCount, scoreGain, currentCombo );
			
			// Reaching a new level widens the range of RandomNextGem and unlocks level minus one
			// in the report tab.
			if( newGemLevel > evolutionLevel ){
				evolutionLevel = newGemLevel;

				switch( inputMode ){
				case InputMode.Manual:
					this.replaySession.evolutionLevel = evolutionLevel;
					break;
				}
				
				this.reportTab.UnlockLevel( evolutionLevel - 1 );
				this.reportTab.StartFlashing();
				ABLGameProfile.CheckUnlockSequenceModeCondition(evolutionLevel - 1);
				
				ABLNewCreatureEffect.Create( this.transform, newGem.transform.localPosition.x + 20, newGem.transform.localPosition.y - 10 );
			}

		}
		
		// The combo rises once per erase pass, not once per group.
		this.IncreaseCombo();
		
		// Gaps left by merges are settled through DropSelectedGems, which loops back through
		// WaitAndCheck. A settled board is checked again for groups, or the chain ends.
		if( this.board.ShouldGemsFall ){
			Invoke("DropSelectedGems", 1.5f);
		}

		else{
			
			List<List<ABLGem>> newGroups = this.board.PartitionGemsIntoGroup();
			
			if( newGroups.Count > 0 ){
				StartCoroutine( "WaitAndCheck", 1.75f );
			}
			else{
				currentCombo = 1;
				Invoke("CheckGameEndCondition", 1.25f);
			}
		}
		
	}
	
	/// <summary>
	/// Achievements test the combo value before the increment, so the first pass of a chain records
	/// a chain of 1.
	/// </summary>
	public void IncreaseCombo(){
		
		switch( inputMode ){
		case InputMode.Manual:
			// achievement for combo
			if( currentCombo == 4 ){
				ABLAchievement.GetAchievement( ABLAchievement.COMBO_4 );
			}
			else if( currentCombo == 6 ){
				ABLAchievement.GetAchievement( ABLAchievement.COMBO_6 );
			}
			else if( currentCombo == 8 ){
				ABLAchievement.GetAchievement( ABLAchievement.COMBO_8 );
			}
			else if( currentCombo == 10 ){
				ABLAchievement.GetAchievement( ABLAchievement.COMBO_10 );
			}
			break;
		default:
			break;
		}
		
		this.replaySession.RecordMaximumChain( currentCombo );
		currentCombo++;
	}
	
	/// <summary>
	/// After the board settles, any gem left in rows 0 to 2 ends the game; if those rows are empty,
	/// the next pair is dealt.
	/// </summary>
	public void CheckGameEndCondition(){
		bool hadGem = false;
		ABLGem gem = null;
		
		for( int row = 0; row < 3; row++ ){
			for( int col = 0; col < this.board.columnMaximum; col++ ){
				gem = this.board.GetGemAt( row, col );
				if( gem != null ){
					hadGem = true;
					break;
				}
			}
		}
		
		if( !hadGem ){
			GetNextPairOfGems();
		}
		else{
			switch( inputMode ){
			case InputMode.Manual:
				// save the replay
				replaySession.score = this.Score;
				// Hands the finished session to the replay slot manager before game over.
				ABLReplaySlotManager.latestReplay = replaySession;
				break;
			}
			
			SoundManager.Instance.FadeOutBGM(1f);
			Invoke("StartGameOverSequence", 1.0f);
		}
		
	}
	
	public void SubmitOnlineScore(){
		string mode = string.Empty;
		if( gameMode == GameMode.Arcade ){
			mode = ABLLeaderBoard.NORMAL_MODE;
		}
		
		if( gameMode == GameMode.Sequence ){
			mode = ABLLeaderBoard.SEQUENCE_MODE;
		}

		ABLLeaderBoard.ReportScore( this.Score, mode );
	}
	
	/// <summary>
	/// Gems shake for 1.5 s, then fly to random positions above. The game-over sprite fades in over
	/// the same delay, and its completion sets State to GameOver, which blocks the pause menu.
	/// </summary>
	public void StartGameOverSequence(){
		ClearTempSave();
		// A finished game is no longer kept, not even when the program quits afterwards.
		isReadyToSaveState = false;
		
		// Resets any replay speed or pause so the sequence plays in real time.
		Time.timeScale = 1f;
		SoundManager.Instance.StopBGM();
		
		switch( inputMode ){
		case InputMode.Manual:
			SubmitOnlineScore();
			
			localHighscoreRank = ABLLocalHighScore.SubmitScore( this.Score, gameMode );
			break;
		}
		
		mochitanAnimation.Play("MochitanGameOver");
		
		SoundManager.Instance.PlaySE(seGameOver);
		
		
		for ( int row = 0; row < board.rowMaximum; row++){
			for ( int column = 0; column < board.columnMaximum; column++){
				ABLGem gem = board.GetGemAt(row,column);
				
				if( gem != null ){

					HOTween.Kill( gem.transform );
					ShakingEffect.AddEffectTo( gem.gameObject, new Vector3(3,3,0), 1.5f );
					HOTween.To( gem.transform, 0.75f, new TweenParms()
						.NewProp("localPosition", new Vector3( UnityEngine.Random.Range(-160,160) , UnityEngine.Random.Range(340,440), gem.transform.localPosition.z ) )
						.Ease(EaseType.EaseOutQuad)
						.Delay(1.5f)
						);
					
				}
			}
		}
		
		this.gameOver.gameObject.SetActive(true);
		HOTween.To( gameOver, 0.5f, new TweenParms().
				NewProp("color",new Color(0f,0f,0f,1f)).
				Delay(1.5f).
				OnComplete(OnFinishGameOverSequence)
			);
	}
	

	public void OnFinishGameOverSequence(){
		State = SceneState.GameOver;
	}

	/// <summary>
	/// FindObjectOfType keeps a second board from opening. Manual mode shows the local highscores
	/// with the new rank highlighted; any other mode shows the replay board in playback mode.
	/// </summary>
	public void ShowHighscoreBoard(){
		
		switch( inputMode ){
		case InputMode.Manual:
			if( FindObjectOfType(typeof(ABLLocalHighScoreBoard)) == null ){
		
				ABLLocalHighScoreBoard board = Instantiate( highscoreBoardPrefab ) as ABLLocalHighScoreBoard;
				board.gameObject.SetActive( true );
				board.highlightEntryNumber = this.localHighscoreRank;
				board.gameMode = ABLSceneGame.gameMode;
				board.handler = this;
				
				if( UnityEngine.Application.platform == RuntimePlatform.OSXWebPlayer || UnityEngine.Application.platform == RuntimePlatform.WindowsWebPlayer ){
					Debug.Log("Change button to close");
					board.ChangeButtonToClose();
				}
				
				Invoke("HideEverything",0.5f);
				mochitanAnimation.Play("MochitanNormal");
			}
			break;
		default:
			if( FindObjectOfType(typeof(ABLReplayBoard)) == null ){
				
				ABLReplayBoard board = Instantiate( replayBoardPrefab ) as ABLReplayBoard;
				board.gameObject.SetActive( true );
				board.gameMode = ABLSceneGame.gameMode;
				board.mode = ABLReplayBoard.Mode.Playback;
				board.handler = this;
				
				Invoke("HideEverything",0.5f);
				mochitanAnimation.Play("MochitanNormal");
			}
			
			break;
		}
	}
	
	/// <summary>
	/// Hides the board UI and previews as the highscore or replay board takes over the screen.
	/// </summary>
	public void HideEverything(){
		this.reportTab.gameObject.SetActive(false);
		HOTween.To( this.pauseButton.transform, 0.5f, new TweenParms().Prop("localScale",Vector3.zero).Ease(EaseType.EaseInBack));
		
		foreach( ABLGem gem in nextGems ){
			gem.gameObject.SetActive(false);
		}
		
		foreach( ABLGem gem in reservedGems ){
			gem.gameObject.SetActive(false);
		}
		
		this.scoreText.gameObject.SetActive(false);
		
		this.gameOver.gameObject.SetActive(false);
		

		
		HOTween.To( this.replayControlPanel.transform, 0.5f, new TweenParms().Prop("localPosition",this.replayControlPanel.transform.localPosition + new Vector3(0,-200,0)).Ease(EaseType.EaseOutQuad));
	}
	
	/// <summary>
	/// Turn-start work runs once per turn because it clears isTurnEnd. Manual mode snapshots the
	/// board with the new pair in place and starts a fresh action list; Replay mode pops the next
	/// turn's recorded actions.
	/// </summary>
	public void OnGotNextPairOfGems( TweenEvent e ){
		
		if( isTurnEnd ){
			isTurnEnd = false;
			switch (inputMode){
			case InputMode.Manual:
				replaySession.SaveState( this.board, this.selectedGems, this.reservedGems, this.nextGems);
				replaySession.score = this.Score;
				
				replaySession.evolutionLevel = this.evolutionLevel;
				
				if( !isReadyToSaveState ){
					isReadyToSaveState = true;
				}
				
				replaySession.StartRecordingActions();
				
				break;
			case InputMode.Replay:
				turnActions = replaySession.turnActionsList[0];
				replaySession.turnActionsList.RemoveAt(0);
				break;
			}
		}
		
		this.State = ABLSceneGame.SceneState.Control;
	}
	
	public bool IsControllable{
		get{
			return this.isControllable;
		}
	}
	
	/// <summary>
	/// Writes the score text with thousands separators. The else-if chain awards only the highest
	/// threshold crossed in one change: going from 90,000 to 1,200,000 grants only the 1,000,000
	/// achievement.
	/// </summary>
	public int Score {
		get {
			return score;
		}
		set {
			int oldScore = score;
			score = value;
			this.scoreText.text = string.Format("{0:n0}", score );
			this.scoreText.Commit();
			
			if( gameMode == GameMode.Arcade && inputMode == InputMode.Manual ){
				if( this.score >= 10000000 && oldScore < 10000000 ){
					ABLAchievement.GetAchievement( ABLAchievement.SCORE_10000000 );
				}
				else if( this.score >= 6000000 && oldScore < 6000000 ){
					ABLAchievement.GetAchievement( ABLAchievement.SCORE_6000000 );
				}
				else if( this.score >= 3000000 && oldScore < 3000000 ){
					ABLAchievement.GetAchievement( ABLAchievement.SCORE_3000000 );
				}
				else if( this.score >= 1000000 && oldScore < 1000000 ){
					ABLAchievement.GetAchievement( ABLAchievement.SCORE_1000000 );
				}
				else if( this.score >= 500000 && oldScore < 500000 ){
					ABLAchievement.GetAchievement( ABLAchievement.SCORE_500000 );
				}
				else if( this.score >= 100000 && oldScore < 100000 ){
					ABLAchievement.GetAchievement( ABLAchievement.SCORE_100000 );
				}
				else if( this.score >= 10000 && oldScore < 10000 ){
					ABLAchievement.GetAchievement( ABLAchievement.SCORE_10000 );
				}
			}
		}
	}
	#endregion
	
	#region Buttons
	
	/// <summary>
	/// The pause menu only opens in Manual mode and before game over; in Replay mode the button
	/// returns to the title.
	/// </summary>
	public void PauseButtonPress(){
		switch(ABLSceneGame.inputMode){
		case InputMode.Manual:
			if( !this.pauseMenu.active && this.State != ABLSceneGame.SceneState.GameOver ){
				Time.timeScale = 0f;
				SoundManager.Instance.PauseBGM();
				pauseMenu.SetActiveRecursively( true );
				SoundManager.Instance.PlaySE(sePause);
			}
			break;
		default:
			ReturnToTitleButtonPress();
			break;
		}
	}
	
	public void ResumeButtonPress(){
		Time.timeScale = 1f;
		SoundManager.Instance.ResumeBGM();
		pauseMenu.SetActiveRecursively( false );
	}
	
	/// <summary>
	/// Reloads the same scene; the static modes survive, so the game restarts in the same modes.
	/// </summary>
	public void RestartButtonPress(){
		Time.timeScale = 1f;
		ABLSceneGame.ClearTempSave();
		Application.LoadLevel( Application.loadedLevel );
	}
	
	public void ReturnToTitleButtonPress(){
		Time.timeScale = 1f;
		ABLSceneGame.ClearTempSave();
		SoundManager.Instance.StopBGM();
		Application.LoadLevel("Title");
	}
	
	/// <summary>
	/// Replay speed is just Time.timeScale, which also paces UpdateReplayInput through
	/// Time.deltaTime; 0 freezes playback.
	/// </summary>
	public void ReplayPausePressed(){
		SoundManager.Instance.PlaySE("pause");
		Time.timeScale = 0.0f;
		
		this.replayControlPanel.SelectButton(0);
	}
	
	public void ReplaySpeed1Pressed(){
		SoundManager.Instance.PlaySE("decide");
		Time.timeScale = 1.0f;
		
		this.replayControlPanel.SelectButton(1);
	}
	
	public void ReplaySpeed3Pressed(){
		SoundManager.Instance.PlaySE("decide");
		Time.timeScale = 3.0f;
		
		this.replayControlPanel.SelectButton(2);
	}
	
	/// <summary>
	/// Sets the scale to 10.
	/// </summary>
	public void ReplaySpeed5Pressed(){
		SoundManager.Instance.PlaySE("decide");
		Time.timeScale = 10.0f;
		
		this.replayControlPanel.SelectButton(3);
	}
	#endregion
	
	#region Option
	public void ToggleBGM(){
		PlayClickAudio();
		SoundManager.Instance.IsMusicMute = !SoundManager.Instance.IsMusicMute;
		UpdateOptionGraphics();
	}
	
	public void ToggleSE(){
		SoundManager.Instance.IsSoundMute = !SoundManager.Instance.IsSoundMute;
		PlayClickAudio();
		UpdateOptionGraphics();
	}
	
	/// <summary>
	/// Frame 0 shows the muted state and frame 1 the unmuted one.
	/// </summary>
	private void UpdateOptionGraphics(){
		btnBGM.SetFrame( SoundManager.Instance.IsMusicMute ? 0 : 1 );
		btnSE.SetFrame( SoundManager.Instance.IsSoundMute ? 0 : 1 );
	}
	
	private void PlayClickAudio(){
		SoundManager.Instance.PlaySE(seClick);
	}
	#endregion
	
	#region IABLLocalHighscoreBoard methods
	public void OnLocalHighscoreBoardWillDismiss(ABLLocalHighScoreBoard board){
		
	}
	
	/// <summary>
	/// Dismissing the highscore board returns to the title, which also clears the temp save.
	/// </summary>
	public void OnLocalHighscoreBoardDidDismiss(ABLLocalHighScoreBoard board){
		this.ReturnToTitleButtonPress();
	}
	#endregion
	
	#region IABLReplayBoard methods
	public void OnReplayBoardWillDismiss(ABLReplayBoard board){
		
	}
	
	/// <summary>
	/// Dismissing the replay board returns to the title the same way.
	/// </summary>
	public void OnReplayBoardDidDismiss(ABLReplayBoard board){
		this.ReturnToTitleButtonPress();
	}
	#endregion
}
