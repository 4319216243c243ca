// The start: a console host that does the engine's part around the game's scripts. It builds each
// scene as it loads (Scenes.cs), runs frames of 1/60 s and reads typed commands, one a line, from
// standard input; at the end of input it quits.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Fixing every thread to the invariant culture makes float.Parse read "0.5" as a half
            // and makes printed vectors use a dot on any machine.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            string data = "data", scene = "Init";
            // Options come in name and value pairs, and the i + 1 < args.Length test drops a
            // trailing name that has no value. An unknown name ends the program with code 2 before
            // any scene loads.
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--data": data = args[i + 1]; break;
                    case "--platform": Application.platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[i + 1]); break;
                    case "--scene": scene = args[i + 1]; break;
                    case "--screen":
                        // "--screen 640x480" sets width 640 and height 480; a value without an 'x'
                        // makes size[1] throw.
                        string[] size = args[i + 1].Split('x');
                        Screen.width = int.Parse(size[0]);
                        Screen.height = int.Parse(size[1]);
                        break;
                    default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
                }
            }
            // The data path is made absolute and created before the first level loads.
            Application.persistentDataPath = Path.GetFullPath(data);
            Directory.CreateDirectory(Application.persistentDataPath);
            // Levels and SceneBuilder are set before LoadFirstLevel, so the first scene is built
            // by name through Scenes.Build.
            Engine.Levels = Scenes.Levels;
            Engine.SceneBuilder = Scenes.Build;
            Engine.LoadFirstLevel(scene);
            string line;
            // Each input line is one command. "quit" has already run Quit when Run returns false,
            // so Main returns without calling it again; end of input runs it once.
            while ((line = Console.ReadLine()) != null)
            {
                if (!Run(line.Trim())) return 0;
            }
            Quit();
            return 0;
        }

        private static void Frames(int count)
        {
            for (int i = 0; i < count; i++) Engine.Frame();
        }

        /// <summary>
        /// For a 640x480 screen this gives (320, 240, 0).
        /// </summary>
        private static Vector3 Centre { get { return new Vector3(Screen.width / 2f, Screen.height / 2f, 0); } }

        // Runs one typed command; false when the program should end.
        private static bool Run(string line)
        {
            // The line splits into at most two parts, the command and the rest: "tap
            // PressStartButton 2" gives "tap" and "PressStartButton 2".
            string[] words = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return true;
            string rest = words.Length > 1 ? words[1] : string.Empty;
            switch (words[0])
            {
                case "wait":
                    // Seconds become frames at 60 a second: "wait 0.5" runs 30 frames, and "wait
                    // 0.01" rounds 0.6 up to 1 frame.
                    Frames((int)Math.Round(float.Parse(rest) * 60));
                    break;
                case "tap":
                    Tap(rest);
                    break;
                case "touch":
                    // A press at the screen centre for one frame, then a release for one frame.
                    Engine.SetInput(true, true, Centre);
                    Frames(1);
                    Engine.SetInput(false, false, Centre);
                    Frames(1);
                    break;
                case "flick":
                    string[] d = rest.Split(' ');
                    Vector3 delta = new Vector3(float.Parse(d[0]), float.Parse(d[1]), 0);
                    // Clears any hit left on UICamera by an earlier tap before the drag.
                    UICamera.lastHit = new RaycastHit();
                    Engine.SetInput(true, true, Centre);
                    Frames(1);
                    // The drag moves in fifths of delta: "flick 100 0" goes to centre x +20, +40 …
                    // +100, then releases at centre + delta, seven frames in all. Only the first
                    // frame passes true as the second flag.
                    for (int k = 1; k <= 5; k++)
                    {
                        Engine.SetInput(true, false, Centre + delta * (k / 5f));
                        Frames(1);
                    }
                    Engine.SetInput(false, false, Centre + delta);
                    Frames(1);
                    break;
                case "axis":
                    string[] a = rest.Split(' ');
                    // "axis Horizontal 1" sets the axis and runs two frames; the axis is not set
                    // back here.
                    Engine.SetAxis(a[0], float.Parse(a[1]));
                    Frames(2);
                    break;
                case "button":
                    Engine.PressButton(rest);
                    Frames(1);
                    break;
                case "click":
                case "type":
                    // One frame takes the click or the text, the next draws what it changed.
                    if (words[0] == "click") Engine.ClickText = rest; else Engine.TypedText = rest;
                    Frames(2);
                    break;
                case "show":
                    Show();
                    break;
                case "pause":
                    // Only a pause with true is sent; no command sends false.
                    Engine.SendToAll("OnApplicationPause", true);
                    break;
                case "quit":
                    Quit();
                    return false;
                default:
                    // An unknown command is reported on standard output and the program goes on.
                    Console.WriteLine("unknown command: " + words[0]);
                    break;
            }
            return true;
        }

        private static void Quit()
        {
            // Scripts get OnApplicationQuit before PlayerPrefs.Save, so anything they store while
            // quitting is saved too.
            Engine.SendToAll("OnApplicationQuit", null);
            PlayerPrefs.Save();
        }

        // An object lies beyond the main camera's far plane when a script pushed it far back: unseen and untouchable.
        private static List<GameObject> Visible()
        {
            Camera cam = Camera.main;
            // Keeps objects active in the hierarchy that lie no farther in z from the main camera
            // than its far plane. With the camera at z -10 and far plane 500, an object at z 490
            // is kept and one at z 1000 is not; with no main camera, every active object is kept.
            return Engine.Live().Where(g => g.activeInHierarchy && (cam == null || g.transform.position.z - cam.transform.position.z <= cam.farClipPlane)).ToList();
        }

        private static string Label(GameObject g)
        {
            TextMesh mesh = g.GetComponent<TextMesh>();
            tk2dTextMesh tk = g.GetComponent<tk2dTextMesh>();
            // A TextMesh's text comes before a tk2dTextMesh's shown text; null when the object has
            // neither.
            return mesh != null ? mesh.text : tk != null ? tk.shownText : null;
        }

        private static bool Touchable(GameObject g)
        {
            // An object counts as touchable when any MonoBehaviour on it has a type on which
            // Engine.Method finds OnClick or OnPress.
            return g.components.OfType<MonoBehaviour>().Any(c => Engine.Method(c.GetType(), "OnClick") != null || Engine.Method(c.GetType(), "OnPress") != null);
        }

        // An NGUI tap on the Nth object named NAME, or else whose label reads NAME.
        private static void Tap(string rest)
        {
            string name = rest;
            int nth = 1;
            // A trailing number picks which match: "tap PressStartButton 2" taps the second one. A
            // lone "3" has no space, so it is taken as a name with nth 1.
            int space = rest.LastIndexOf(' ');
            if (space > 0 && int.TryParse(rest.Substring(space + 1), out int n)) { name = rest.Substring(0, space); nth = n; }
            List<GameObject> visible = Visible();
            // Matches by object name come first; label text is tried only when no name matches.
            List<GameObject> found = visible.Where(g => g.name == name).ToList();
            if (found.Count == 0)
                found = visible.Where(g => Label(g) == name).Select(g =>
                {
                    // Climbs from the labelled object to its nearest touchable ancestor, keeping
                    // the labelled object itself when none is touchable.
                    Transform t = g.transform;
                    while (t != null && !Touchable(t.gameObject)) t = t.parent;
                    return t == null ? g : t.gameObject;
                }).ToList();
            // When there are fewer matches than nth, only a message is printed and no frame runs.
            if (found.Count < nth)
            {
                Console.WriteLine("nothing to tap: " + rest);
                return;
            }
            GameObject target = found[nth - 1];
            // lastHit points at the target before the messages go out, so scripts that read it
            // during OnPress and OnClick see this object.
            UICamera.lastHit = new RaycastHit { transform = target.transform };
            // Press, release and click all go out before the single frame that follows.
            Engine.Send(target, "OnPress", true);
            Engine.Send(target, "OnPress", false);
            Engine.Send(target, "OnClick", null);
            Frames(1);
        }

        /// <summary>
        /// "0.##" gives 0.5 as "0.5", 1 as "1" and 0.333 as "0.33".
        /// </summary>
        private static string F(float f) { return f.ToString("0.##", CultureInfo.InvariantCulture); }

        private static string Colour(Color c) { return " a=" + F(c.a) + " rgb " + F(c.r) + "," + F(c.g) + "," + F(c.b); }

        private static void Show()
        {
            Console.WriteLine("scene " + Application.loadedLevelName);
            foreach (GameObject g in Visible())
            {
                Camera cam = g.GetComponent<Camera>();
                if (cam != null && cam.enabled)
                    Console.WriteLine("  camera " + g.name + " " + g.transform.position + " pixels " + cam.pixelRect + " size " + F(cam.orthographicSize));
                string where = "  " + g.name + " " + g.transform.localPosition;
                tk2dAnimatedSprite anim = g.GetComponent<tk2dAnimatedSprite>();
                tk2dSprite sprite = g.GetComponent<tk2dSprite>();
                tk2dTextMesh text = g.GetComponent<tk2dTextMesh>();
                TextMesh mesh = g.GetComponent<TextMesh>();
                // tk2dAnimatedSprite is a tk2dSprite (Scenes passes one to Wire<T>), so the sprite
                // lookup can find the same component; the else keeps it to one line.
                if (anim != null) Console.WriteLine(where + " clip " + anim.clipName + " frame " + anim.frame + Colour(anim.color));
                else if (sprite != null) Console.WriteLine(where + " sprite " + sprite.SpriteName + Colour(sprite.color));
                // Newlines are written as \n so each text stays on one output line.
                if (text != null) Console.WriteLine(where + " text \"" + text.shownText.Replace("\n", "\\n") + "\"" + Colour(text.shownColor));
                if (mesh != null) Console.WriteLine(where + " label \"" + mesh.text + "\"");
                AudioSource source = g.GetComponent<AudioSource>();
                // Only a source that is playing and has a clip is listed.
                if (source != null && source.isPlaying && source.clip != null)
                    Console.WriteLine("  sound " + source.clip.name + " volume " + F(source.volume));
            }
            // Engine's GUI log is printed after all visible objects.
            foreach (string gui in Engine.GuiLog) Console.WriteLine("  gui " + gui);
        }
    }
}
