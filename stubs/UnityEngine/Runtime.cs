// Stand-in for the Unity engine's runtime services the game's scripts call: time, application and
// scenes, screen, input, PlayerPrefs (a JSON file in the data folder), Resources (placeholder .wav
// clips), logging, cameras, renderers, audio, text meshes, textures and the attributes they carry.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime;
        public static float time { get { return (float)Engine.now; } }
    }

    public enum RuntimePlatform
    {
        WindowsPlayer, OSXWebPlayer, WindowsWebPlayer, WindowsEditor, LinuxPlayer
    }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        /// <summary>
        /// Defaults to the working folder, where Unity gives a per-application data folder.
        /// </summary>
        public static string persistentDataPath = ".";
        public static int targetFrameRate;
        public static int loadedLevel;
        public static string loadedLevelName;

        public static bool isLoadingLevel { get { return Engine.pendingLevel != null; } }

        // As in the engine, the level changes at the end of the current frame.
        public static void LoadLevel(string name) { Engine.pendingLevel = name; }
        public static void LoadLevel(int index) { LoadLevel(Engine.Levels[index]); }
    }

    public enum SleepTimeout { NeverSleep = -1 }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 320 by 480 unless a caller sets them, while Unity reports the real screen size.
        /// </summary>
        public static int width = 320, height = 480;
        public static SleepTimeout sleepTimeout;
    }

    public static class Input
    {
        internal static bool mouseHeld, mouseDown;
        internal static Vector3 mousePos;
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static readonly HashSet<string> buttons = new HashSet<string>();

        public static Vector3 mousePosition { get { return mousePos; } }
        /// <summary>
        /// Only button 0 is tracked; other buttons always read as up, unlike Unity.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }
        public static bool GetButtonDown(string buttonName) { return buttons.Contains(buttonName); }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, object> values;
        private static string loadedFrom;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(FilePath)
                        ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, object>();
                }
                return values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            return Values.TryGetValue(key, out object v) && v is long ? (int)(long)v : defaultValue;
        }
        public static string GetString(string key) { return GetString(key, string.Empty); }
        public static string GetString(string key, string defaultValue)
        {
            return Values.TryGetValue(key, out object v) && v is string ? (string)v : defaultValue;
        }
        /// <summary>
        /// Each set rewrites the file at once, whereas Unity holds changes until Save or quit.
        /// </summary>
        public static void SetInt(string key, int value) { Values[key] = (long)value; Save(); }
        public static void SetString(string key, string value) { Values[key] = value; Save(); }
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values));
        }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

        // Finds Resources/<path>.wav beside the build; null when there is none.
        public static Object Load(string path)
        {
            if (path == null) return null;
            if (clips.TryGetValue(path, out AudioClip clip)) return clip;
            // Only .wav clips beside the build are found, where Unity loads any asset type. The
            // length assumes a 44-byte header, so 88,244 bytes at byte rate 88,200 gives 1 s.
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".wav");
            if (!File.Exists(file)) return null;
            byte[] wav = File.ReadAllBytes(file);
            int byteRate = BitConverter.ToInt32(wav, 28);
            clip = new AudioClip { name = path, length = (wav.Length - 44) / (float)byteRate };
            clips[path] = clip;
            return clip;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Defaults to 240, where a new Unity camera starts at 5.
        /// </summary>
        public float orthographicSize = 240f;
        public float farClipPlane = 1000f;
        public Rect rect = new Rect(0, 0, 1, 1);

        public static Camera main
        {
            get { return allCameras.FirstOrDefault(c => c.gameObject.tag == "MainCamera"); }
        }

        public static Camera mainCamera { get { return main; } }

        public static Camera[] allCameras
        {
            get { return Engine.Live().Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).Where(c => c != null && c.enabled).ToArray(); }
        }

        public Rect pixelRect
        {
            get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
            set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
        }

        // Orthographic: the view is orthographicSize * 2 world units high, centred on the camera.
        private float UnitsPerPixel { get { return 2 * orthographicSize / pixelRect.height; } }

        /// <summary>
        /// Treats every camera as orthographic and unrotated, unlike Unity. Size 240 on a
        /// 480-pixel-high view maps one pixel to one unit.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Rect r = pixelRect;
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - r.x - r.width / 2) * UnitsPerPixel, c.y + (p.y - r.y - r.height / 2) * UnitsPerPixel, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Rect r = pixelRect;
            Vector3 c = transform.position;
            return new Vector3(r.x + r.width / 2 + (p.x - c.x) / UnitsPerPixel, r.y + r.height / 2 + (p.y - c.y) / UnitsPerPixel, p.z - c.z);
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Material() { }
        public Material(Material source) { color = source.color; name = source.name; }
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public bool isPlaying;

        /// <summary>
        /// Only sets the flag: nothing plays, and the flag never clears at the clip's end, unlike
        /// Unity.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Pause() { isPlaying = false; }
    }

    public class TextMesh : Component
    {
        public string text = string.Empty;
    }

    public struct RaycastHit
    {
        public Transform transform;
    }

    public class Texture : Object
    {
        public FilterMode filterMode;
        public int width, height;
    }

    public enum TextureFormat { ARGB32 }
    public enum FilterMode { Point, Trilinear }
    public enum ScaleMode { StretchToFill }

    public class Texture2D : Texture
    {
        private readonly Color[] pixels;

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color color) { pixels[y * width + x] = color; }
        public void Apply() { }
    }

    public enum iPhoneNetworkReachability { NotReachable, ReachableViaWiFiNetwork }

    public static class iPhoneSettings
    {
        // This machine has no network: unreachable unless a test says otherwise.
        public static iPhoneNetworkReachability internetReachability = iPhoneNetworkReachability.NotReachable;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is dropped, so nothing adds the required component as Unity does.
        /// </summary>
        public RequireComponent(Type type) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface IAchievement { }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    public static class GameCenterPlatform
    {
        public static void ShowDefaultAchievementCompletionBanner(bool value) { }
    }
}
