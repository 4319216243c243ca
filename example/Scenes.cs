// The scenes and prefabs of the start, built in code with only the objects, components and field values
// the game's scripts read. Buttons are named after the method they call, except where the scripts name
// them (ButtonGameCenter, ButtonCredits, Btn_Replay, Buttons_MainTitle); sprite names are placeholders.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Example
{
    public static class Scenes
    {
        /// <summary>
        /// The level names Engine is given; each has a case in Build, which throws on any other
        /// name.
        /// </summary>
        public static readonly string[] Levels = { "Init", "SpecialIntro", "Title", "Game", "fgAudioExample", "fgStorageExample", "fgStatsExample" };

        /// <summary>
        /// Both colours have alpha 0, so sprites given them start fully transparent, white or
        /// black.
        /// </summary>
        private static readonly Color Clear = new Color(1, 1, 1, 0);
        private static readonly Color ClearBlack = new Color(0, 0, 0, 0);

        public static void Build(string name)
        {
            switch (name)
            {
                case "Init": Init(); break;
                case "SpecialIntro": Intro(); break;
                case "Title": Title(); break;
                case "Game": Game(); break;
                // Each example scene is a main camera without a resizer plus one object holding
                // its script.
                case "fgAudioExample":
                    MainCamera(false);
                    fgAudioExample audio = Obj("AudioExample").AddComponent<fgAudioExample>();
                    audio.singleAudioClip = Clip("click");
                    audio.multipleAudioClips = new[] { Clip("decide"), Clip("cancel"), Clip("move") };
                    audio.music = Clip("title");
                    break;
                case "fgStorageExample":
                    MainCamera(false);
                    Obj("StorageExample").AddComponent<fgStorageExample>();
                    break;
                case "fgStatsExample":
                    MainCamera(false);
                    Obj("StatsExample").AddComponent<fgStatsExample>();
                    break;
                default: throw new ArgumentException("no scene " + name);
            }
        }

        /// <summary>
        /// Null when no resource has that name or it is not an AudioClip.
        /// </summary>
        private static AudioClip Clip(string name) { return Resources.Load(name) as AudioClip; }

        private static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
        {
            GameObject g = new GameObject(name);
            // The parent is set before localPosition, so x, y and z are relative to the parent.
            if (parent != null) g.transform.parent = parent.transform;
            g.transform.localPosition = new Vector3(x, y, z);
            return g;
        }

        /// <summary>
        /// Returns the same object so a call can be wrapped around Obj.
        /// </summary>
        private static GameObject Inactive(GameObject g)
        {
            g.SetActive(false);
            return g;
        }

        private static GameObject Prefab(GameObject g)
        {
            Engine.MakePrefab(g);
            return g;
        }

        private static tk2dSprite Sprite(string name, GameObject parent, string sprite, float x, float y, Color color)
        {
            tk2dSprite s = Obj(name, parent, x, y).AddComponent<tk2dSprite>();
            // The sprite id is looked up by name on the new sprite itself.
            s.spriteId = s.GetSpriteIdByName(sprite);
            s.color = color;
            return s;
        }

        private static tk2dAnimatedSprite Anim(string name, GameObject parent, string clip, float x, float y)
        {
            tk2dAnimatedSprite s = Obj(name, parent, x, y).AddComponent<tk2dAnimatedSprite>();
            s.clipName = clip;
            return s;
        }

        private static tk2dTextMesh Text(string name, GameObject parent, string text, float x, float y)
        {
            tk2dTextMesh t = Obj(name, parent, x, y).AddComponent<tk2dTextMesh>();
            t.text = text;
            // Commit runs after the text is set.
            t.Commit();
            return t;
        }

        // A sprite that calls owner's method when tapped.
        private static tk2dSprite Button(string name, GameObject parent, GameObject owner, string method, float x, float y, string sprite = "GUI_Button")
        {
            // The button sprite is white and fully opaque; the sprite name defaults to GUI_Button.
            return Wire(Sprite(name, parent, sprite, x, y, Color.white), owner, method);
        }

        /// <summary>
        /// Generic so the caller gets back the type it passed in, such as a tk2dAnimatedSprite for
        /// the BGM and SE toggles.
        /// </summary>
        private static T Wire<T>(T sprite, GameObject owner, string method) where T : tk2dSprite
        {
            // The ABLButton holds the owner object and the name of the method to call on it.
            ABLButton b = sprite.gameObject.AddComponent<ABLButton>();
            b.methodOwner = owner;
            b.methodToCall = method;
            return sprite;
        }

        private static GameObject DarkScreen(GameObject parent, float alpha)
        {
            // Local z 1 puts the dark screen one unit farther from the camera than siblings at z
            // 0.
            GameObject g = Obj("DarkScreen", parent, 0, 0, 1);
            // Black with the given alpha; the boards and the instruction all use 0.75.
            g.AddComponent<Renderer>().material.color = new Color(0, 0, 0, alpha);
            return g;
        }

        private static Camera MainCamera(bool resizer)
        {
            GameObject g = Obj("Main Camera", null, 0, 0, -10);
            // The MainCamera tag is what Camera.main looks up, and Program.Visible measures
            // distance from that camera.
            g.tag = "MainCamera";
            Camera cam = g.AddComponent<Camera>();
            // What a script pushes back to z 1000 (an unused slot, a board behind another) lies beyond it.
            cam.farClipPlane = 500f;
            // Only Title and Game ask for a CameraResizer.
            if (resizer) g.AddComponent<CameraResizer>();
            return cam;
        }

        private static void Init()
        {
            MainCamera(false);
            InitializeGame init = Obj("InitializeGame").AddComponent<InitializeGame>();
            init.splashScreen = Sprite("Splash", null, "GUI_Splash", 0, 0, Color.white);
            fgLoadingScreen loading = Obj("LoadingScreen").AddComponent<fgLoadingScreen>();
            // The loading screen is given a screen height of 480 and a new 128 by 32 ARGB32
            // texture.
            loading.desiredScreenHeight = 480;
            loading.bgTexture = new Texture2D(128, 32, TextureFormat.ARGB32, false);
        }

        private static void Intro()
        {
            MainCamera(false).gameObject.AddComponent<CameraAdjustManager>();
            ABLSceneIntro intro = Obj("Intro").AddComponent<ABLSceneIntro>();
            // All four intro sprites start with alpha 0.
            intro.bg = Sprite("Background", null, "GUI_Intro_Background", 0, 0, Clear);
            intro.logo = Sprite("Logo", null, "GUI_Intro_Logo", 0, 60, Clear);
            intro.tapToStart = Sprite("TapToStart", null, "GUI_Intro_TapToStart", 0, -150, Clear);
            intro.darkScreen = Sprite("DarkScreen", null, "GUI_Black", 0, 0, new Color(0, 0, 0, 0));
        }

        private static ABLAlertBox AlertPrefab()
        {
            // The alert button prefab carries ABLButtonWithGraphics, the tk2dSprite it swaps
            // between three sprite names, and a child Label one unit nearer the camera.
            GameObject button = Prefab(Obj("AlertButton"));
            ABLButtonWithGraphics graphics = button.AddComponent<ABLButtonWithGraphics>();
            graphics.sprite = button.AddComponent<tk2dSprite>();
            graphics.buttonUpSprite = "GUI_Alert_Button_Up";
            graphics.buttonHoverSprite = "GUI_Alert_Button_Hover";
            graphics.buttonDownSprite = "GUI_Alert_Button_Down";
            Obj("Label", button, 0, 0, -1).AddComponent<TextMesh>();

            // Overlay roots sit at growing depths toward the camera at z -10: high score board
            // -20, replay board -30, instruction and pause menu -40, alert box -50, loading view
            // -60.
            GameObject root = Prefab(Obj("AlertBox", null, 0, 0, -50));
            Sprite("AlertBackground", root, "GUI_Alert_Background", 0, 0, Color.white);
            ABLAlertBox alert = root.AddComponent<ABLAlertBox>();
            // The alert box is given the button prefab's graphics component, not its GameObject.
            alert.buttonPrefab = graphics;
            alert.titleLabel = Text("AlertTitle", root, string.Empty, 0, 48);
            alert.bodyLabel = Text("AlertMessage", root, string.Empty, 0, 10);
            return alert;
        }

        private static NowLoadingView NowLoadingPrefab()
        {
            GameObject root = Prefab(Obj("NowLoadingView", null, 0, 0, -60));
            NowLoadingView view = root.AddComponent<NowLoadingView>();
            view.nowLoadingLabel = Text("NowLoadingLabel", root, string.Empty, 0, 0);
            return view;
        }

        private static ABLLocalHighScoreBoard HighscoreBoard(ABLAlertBox alert, ABLReplayBoard replayBoard)
        {
            GameObject entry = Prefab(Obj("HighScoreEntry"));
            ABLHighScoreEntry e = entry.AddComponent<ABLHighScoreEntry>();
            e.posLabel = Text("Position", entry, string.Empty, -110, 0);
            e.dateLabel = Text("Date", entry, string.Empty, -30, 0);
            e.scoreLabel = Text("Score", entry, string.Empty, 80, 0);

            // Title passes a null replay board here; Game passes its replay board prefab.
            GameObject root = Obj("HighscoreBoard", null, 0, 0, -20);
            ABLLocalHighScoreBoard board = root.AddComponent<ABLLocalHighScoreBoard>();
            board.darkScreen = DarkScreen(root, 0.75f);
            board.panel = Obj("Panel", root);
            board.modeSprite = Sprite("ModeHeader", board.panel, "GUI_HighScoresAndReplay_Header_Normal", 0, 170, Color.white);
            // The panel's button calls ButtonPressed on the board's root.
            board.button = Button("ButtonPressed", board.panel, root, "ButtonPressed", 0, -170, "GUI_HighScores_Menu_Next");
            board.entryPrefab = e;
            board.alertPrefab = alert;
            board.replayBoardPrefab = replayBoard;
            return board;
        }

        private static ABLReplayBoard ReplayBoard(ABLAlertBox alert)
        {
            GameObject entry = Prefab(Obj("ReplayEntry"));
            ABLReplayEntry e = entry.AddComponent<ABLReplayEntry>();
            e.posLabel = Text("Position", entry, string.Empty, -110, 0);
            e.dateLabel = Text("Date", entry, string.Empty, -40, 0);
            e.scoreLabel = Text("Score", entry, string.Empty, 50, 0);
            // Each entry's button calls ButtonPressed on that entry's own object.
            e.button = Button("ButtonPressed", entry, entry, "ButtonPressed", 120, 0, "GUI_MainMenu_Option_Save");

            GameObject root = Obj("ReplayBoard", null, 0, 0, -30);
            ABLReplayBoard board = root.AddComponent<ABLReplayBoard>();
            board.mode = ABLReplayBoard.Mode.Playback;
            board.darkScreen = DarkScreen(root, 0.75f);
            board.panel = Obj("Panel", root);
            board.modeSprite = Sprite("ModeHeader", board.panel, "GUI_HighScoresAndReplay_Header_Normal", 0, 170, Color.white);
            board.button = Button("ButtonPressed", board.panel, root, "ButtonPressed", 0, -170, "GUI_HighScores_Menu_Close");
            // The get-more button hangs from the root, not from the panel.
            board.getMoreButton = Button("GetMoreSlotPressed", root, root, "GetMoreSlotPressed", 110, -200, "GUI_Replay_GetMore");
            board.entryPrefab = e;
            board.alertPrefab = alert;
            // Each replay board gets its own loading view prefab.
            board.nowLoadingViewPrefab = NowLoadingPrefab();
            return board;
        }

        private static void Title()
        {
            // The credits viewport uses this camera as its source camera.
            Camera cam = MainCamera(true);
            GameObject scene = Obj("Title");
            ABLSceneTitle title = scene.AddComponent<ABLSceneTitle>();
            title.seClick = "click";
            title.seCancel = "cancel";

            // The title background sprite fades in over one second.
            FadeInEffect fade = Obj("TitleBackground").AddComponent<FadeInEffect>();
            fade.target = fade.gameObject.AddComponent<tk2dSprite>();
            fade.target.spriteId = fade.target.GetSpriteIdByName("GUI_Title_Background");
            fade.duration = 1f;

            title.gameLogo = Sprite("GameLogo", null, "GUI_Title_Logo", 0, 130, Color.white).gameObject;
            title.gameLogo.AddComponent<GrowAppearEffect>().target = title.gameLogo.transform;

            title.firstMenuGroup = Obj("FirstMenuGroup");
            // Buttons_MainTitle is a sprite holding the three main buttons as children.
            GameObject main = Sprite("Buttons_MainTitle", title.firstMenuGroup, "GUI_MainTitle_Buttons", 0, -20, Color.white).gameObject;
            Button("PressStartButton", main, scene, "PressStartButton", 0, 40);
            Button("PressHighScoreButton", main, scene, "PressHighScoreButton", 0, 0);
            // Btn_Replay is named apart from the PressReplayButton method it calls.
            Button("Btn_Replay", main, scene, "PressReplayButton", 0, -40);

            GameObject options = Obj("Options");
            Button("ButtonGameCenter", options, scene, "ShowLeaderBoard", -100, -200);
            Button("ButtonCredits", options, scene, "ShowCredits", -50, -200);
            Button("CreateAlertBox", options, scene, "CreateAlertBox", 0, -200);
            title.btnBGM = Wire(Anim("ToggleBGM", options, "GUI_Option_BGM", 60, -200), scene, "ToggleBGM");
            title.btnSE = Wire(Anim("ToggleSE", options, "GUI_Option_SE", 110, -200), scene, "ToggleSE");

            // The game mode group starts inactive, so Program.Visible leaves it out until it is
            // activated.
            title.gameModeGroup = Inactive(Obj("GameModeGroup"));
            Button("PressNormalModeButton", title.gameModeGroup, scene, "PressNormalModeButton", 0, 20);
            tk2dSprite sequence = Button("PressSequenceModeButton", title.gameModeGroup, scene, "PressSequenceModeButton", 0, -20);
            // The lock effect works on the sequence mode button's own sprite.
            sequence.gameObject.AddComponent<SequenceModeLockEffect>().sprite = sequence;
            Button("PressBackButton", title.gameModeGroup, scene, "PressBackButton", 0, -60);

            title.credits = Inactive(Obj("Credits"));
            Text("CreditsText", title.credits, "Credits", 0, 40);
            Button("HideCredits", title.credits, scene, "HideCredits", 0, 0, "GUI_Credits");
            // A second camera, also at z -10, carries the UIViewport; its corners at (-140, 100)
            // and (140, -100) under Credits span 280 by 200 units.
            UIViewport viewport = Obj("CreditsCamera", null, 0, 0, -10).AddComponent<Camera>().gameObject.AddComponent<UIViewport>();
            viewport.sourceCamera = cam;
            viewport.topLeft = Obj("CreditsTopLeft", title.credits, -140, 100).transform;
            viewport.bottomRight = Obj("CreditsBottomRight", title.credits, 140, -100).transform;
            viewport.fullSize = 240f;

            title.helpText = Text("HelpText", null, string.Empty, 0, -120);
            // Opaque black, but inactive from the start.
            title.blackFade = Sprite("BlackFade", null, "GUI_Black", 0, 0, Color.black);
            title.blackFade.gameObject.SetActive(false);

            GameObject instruction = Inactive(Obj("Instruction", null, 0, 0, -40));
            title.instruction = instruction.AddComponent<ABLInstruction>();
            title.instruction.darkScreen = DarkScreen(instruction, 0.75f);
            title.instruction.instruction = Sprite("InstructionPanel", instruction, "GUI_Instruction", 0, 0, Color.white).gameObject;
            // Hide is called on the instruction object itself.
            Button("Hide", instruction, instruction, "Hide", 0, -150);

            // One alert prefab serves both boards. Here the boards are scene objects that start
            // inactive, while Game marks its boards as prefabs.
            title.alertBoxPrefab = AlertPrefab();
            title.replayBoard = ReplayBoard(title.alertBoxPrefab);
            title.replayBoard.gameObject.SetActive(false);
            title.highscoreBoard = HighscoreBoard(title.alertBoxPrefab, null);
            // The back button is added to the high score board's root after the board is built.
            Button("PressBackToGameMode", title.highscoreBoard.gameObject, scene, "PressBackToGameMode", -110, -200);
            title.highscoreBoard.gameObject.SetActive(false);
        }

        private static void Game()
        {
            MainCamera(true);
            GameObject root = Obj("Game");
            ABLSceneGame game = root.AddComponent<ABLSceneGame>();
            game.board = Obj("Board").AddComponent<ABLBoard>();

            // DDObjectPool matches requests against prefab.name, so "Gem", "ScorePopupText" and
            // "NewCreatureNotification" are the names the pool is asked for.
            GameObject gem = Prefab(Obj("Gem"));
            // The gem's sprite is an animated sprite on the same object, playing the "Gems" clip.
            gem.AddComponent<ABLGem>().sprite = gem.AddComponent<tk2dAnimatedSprite>();
            gem.GetComponent<tk2dAnimatedSprite>().clipName = "Gems";
            GameObject popup = Prefab(Obj("ScorePopupText"));
            popup.AddComponent<ABLScorePopupText>().textMesh = popup.AddComponent<tk2dTextMesh>();
            GameObject creature = Prefab(Obj("NewCreatureNotification"));
            creature.AddComponent<ABLNewCreatureEffect>().sprite = creature.AddComponent<tk2dSprite>();
            creature.GetComponent<tk2dSprite>().spriteId = creature.GetComponent<tk2dSprite>().GetSpriteIdByName("GUI_NewCreature");
            Obj("ObjectPool").AddComponent<DDObjectPool>().objectPrefabs = new[] { gem, popup, creature };

            game.scoreText = Text("ScoreText", null, "0", 100, 220);
            tk2dSprite tab = Sprite("ReportTab", null, "GUI_ReportTab", -207, 0, Color.black);
            game.reportTab = tab.gameObject.AddComponent<ABReportTab>();
            game.reportTab.scene = game;
            // Twelve creature sprites in three columns: i = 4 is column 1, row 1, at x -40 + 40 =
            // 0, y 90 - 50 = 40; the rows fall at y 90, 40, -10 and -60.
            game.reportTab.creatures = Enumerable.Range(0, 12)
                .Select(i => Sprite("Creature" + i, tab.gameObject, "GUI_Creature_" + i, -40 + (i % 3) * 40, 90 - (i / 3) * 50, Color.white)).ToList();
            Obj("ReserveArea", null, -134, 180).AddComponent<ABLReserveArea>().scene = game;
            game.mochitanAnimation = Anim("Mochitan", null, "MochitanNormal", -120, -200);

            // The game over button starts transparent black and inactive.
            game.gameOver = Button("ShowHighscoreBoard", null, root, "ShowHighscoreBoard", 0, 0, "GUI_GameOver");
            game.gameOver.color = ClearBlack;
            game.gameOver.gameObject.SetActive(false);
            game.pauseButton = Button("PauseButtonPress", null, root, "PauseButtonPress", 140, 220, "GUI_Controller_Button_Pause");
            game.pauseMenu = Inactive(Obj("PauseMenu", null, 0, 0, -40));
            Button("ResumeButtonPress", game.pauseMenu, root, "ResumeButtonPress", 0, 40);
            Button("RestartButtonPress", game.pauseMenu, root, "RestartButtonPress", 0, 0);
            Button("ReturnToTitleButtonPress", game.pauseMenu, root, "ReturnToTitleButtonPress", 0, -40);
            game.btnBGM = Wire(Anim("ToggleBGM", null, "GUI_Option_BGM", 90, -220), root, "ToggleBGM");
            game.btnSE = Wire(Anim("ToggleSE", null, "GUI_Option_SE", 130, -220), root, "ToggleSE");

            GameObject panel = Obj("ReplayControlPanel", null, 0, -190, -10);
            game.replayControlPanel = panel.AddComponent<ABReplayControlPanel>();
            game.replayControlPanel.buttons = new List<tk2dSprite>();
            // Four replay buttons at x -60, -20, 20 and 60; each name is also the method it calls
            // and part of its sprite name.
            string[] speeds = { "ReplayPausePressed", "ReplaySpeed1Pressed", "ReplaySpeed3Pressed", "ReplaySpeed5Pressed" };
            for (int i = 0; i < speeds.Length; i++)
                game.replayControlPanel.buttons.Add(Button(speeds[i], panel, root, speeds[i], -60 + 40 * i, 0, "GUI_Controller_Button_" + speeds[i]));

            // The game instruction sprite starts transparent black.
            game.instruction = Sprite("Instruction", null, "GUI_Game_Instruction", 0, 0, ClearBlack);

            // Both boards are built as scene objects and then marked as prefabs, and the high
            // score board is given the replay board prefab.
            ABLAlertBox alert = AlertPrefab();
            game.replayBoardPrefab = ReplayBoard(alert);
            Prefab(game.replayBoardPrefab.gameObject);
            game.highscoreBoardPrefab = HighscoreBoard(alert, game.replayBoardPrefab);
            Prefab(game.highscoreBoardPrefab.gameObject);

            // Clip names that SoundManager loads from Resources; seCombo holds "combo1" to
            // "combo6".
            game.bgmMain = "main";
            game.seCombo = Enumerable.Range(1, 6).Select(i => "combo" + i).ToArray();
            game.seMove = "move";
            game.seDrop = "drop";
            game.seRotate = "rotate";
            game.seGameOver = "gameover";
            game.sePause = "pause";
            game.seClick = "click";
        }
    }
}
