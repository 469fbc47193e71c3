// Stand-in for Unity's engine services: PlayerPrefs, Resources, Application, Cursor, Input (with KeyCode),
// Screen and StaticBatchingUtility. Written from Unity's documented behaviour (Scripting API pages).
// The host (the example and the tests) feeds them through the StandIn classes at the end of this file:
// StandIn.Prefs (where PlayerPrefs.Save writes), StandIn.Assets (what Resources serves), StandIn.HostInput
// (axes, keys, buttons, mouse).
// StandIn.Host.Reset() puts all of them back to their defaults (the prefs file is not read again).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using StandIn;

namespace UnityEngine
{
    // ---------------------------------------------------------------- PlayerPrefs
    /// <summary>Values live in memory for the process; Save writes them to StandIn.Prefs.Path, which the first
    /// access of the next process reads back. A value asked for as another type than it was set gives the default.</summary>
    public static class PlayerPrefs
    {
        public static void SetInt(string key, int value) { Prefs.Set(key, value); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Prefs.Get(key) is int v ? v : defaultValue; }
        public static void SetFloat(string key, float value) { Prefs.Set(key, value); }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return Prefs.Get(key) is float v ? v : defaultValue; }
        public static void SetString(string key, string value) { Prefs.Set(key, value ?? ""); }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Prefs.Get(key) is string v ? v : defaultValue; }
        public static bool HasKey(string key) { return Prefs.Get(key) != null; }
        public static void DeleteKey(string key) { Prefs.Delete(key); }
        public static void DeleteAll() { Prefs.DeleteAll(); }
        public static void Save() { Prefs.Save(); }
    }

    // ---------------------------------------------------------------- Resources
    /// <summary>Serves what the host registered through StandIn.Assets. Paths are relative to a Resources folder,
    /// without extension, with forward slashes.</summary>
    public static class Resources
    {
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        /// <summary>The first object registered at path that is (or, for a prefab asked as a component type, holds)
        /// the type; nothing registered there gives a blank placeholder prefab for GameObject/Object, else null.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (systemTypeInstance == null) systemTypeInstance = typeof(Object);
            string p = Assets.Normalize(path);
            bool any = false;
            foreach (Assets.Entry e in Assets.At(p))
            {
                any = true;
                Object o = Assets.As(e.obj, systemTypeInstance);
                if (o != null) return o;
            }
            if (any) return null;
            if (systemTypeInstance != typeof(Object) && systemTypeInstance != typeof(GameObject)) return null;
            int slash = p.LastIndexOf('/');
            GameObject placeholder = Host.Prefab(slash >= 0 ? p.Substring(slash + 1) : p);
            Assets.Register(p, placeholder);
            return placeholder;
        }

        /// <summary>Every object registered at path or anywhere under the folder path, of the type.</summary>
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            if (systemTypeInstance == null) systemTypeInstance = typeof(Object);
            string p = Assets.Normalize(path);
            var list = new List<Object>();
            foreach (Assets.Entry e in Assets.Under(p))
            {
                Object o = Assets.As(e.obj, systemTypeInstance);
                if (o != null) list.Add(o);
            }
            return list.ToArray();
        }
        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
    }

    // ---------------------------------------------------------------- Application, Cursor, Screen
    public static class Application
    {
        static Application() { Host.OnReset += () => { targetFrameRate = -1; productName = "Game"; }; }

        /// <summary>Recorded only: frames run as fast as the host runs them.</summary>
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>Read-only in Unity; the host may set it here (default "Game").</summary>
        public static string productName { get; set; } = "Game";
    }

    public enum CursorLockMode { None = 0, Locked = 1, Confined = 2 }

    public static class Cursor
    {
        static Cursor() { Host.OnReset += () => { visible = true; lockState = CursorLockMode.None; }; }
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; } = CursorLockMode.None;
    }

    public static class Screen
    {
        static Screen() { Host.OnReset += () => { width = 1920; height = 1080; }; }
        /// <summary>Read-only in Unity; the host may set it here (default 1920 x 1080).</summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public static class StaticBatchingUtility
    {
        public static void Combine(GameObject[] gos, GameObject staticBatchRoot) { }
    }

    // ---------------------------------------------------------------- Input
    /// <summary>Reads what the host set through StandIn.HostInput. GetKey/GetButton/GetMouseButton and the axes give
    /// the current state; the Down/Up variants are true only during the frame in which the state changed (a change
    /// made between frames belongs to the next frame).</summary>
    public static class Input
    {
        public static float GetAxis(string axisName) { return InputState.Axis(axisName); }

        public static bool GetKeyDown(KeyCode key) { return InputState.KeySwitch(key).Down; }

        public static bool GetButtonDown(string buttonName) { return InputState.Button(buttonName).Down; }

        public static bool GetMouseButton(int button) { return InputState.Mouse(button).Held; }
        public static bool GetMouseButtonDown(int button) { return InputState.Mouse(button).Down; }
        public static bool GetMouseButtonUp(int button) { return InputState.Mouse(button).Up; }

        /// <summary>In pixels from the bottom left of the screen.</summary>
        public static Vector3 mousePosition { get { return HostInput.mousePosition; } }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadEnter = 271,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
    }
}

namespace StandIn
{
    using UnityEngine;
    using Object = UnityEngine.Object;

    /// <summary>Where PlayerPrefs.Save writes, and the in-memory values.</summary>
    public static class Prefs
    {
        /// <summary>The file Save writes and the first access of a process reads (default "playerprefs.txt" in the
        /// current directory). Kept across Host.Reset.</summary>
        public static string Path = "playerprefs.txt";

        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static bool loaded;

        static Prefs() { Host.OnReset += () => { values.Clear(); loaded = true; }; }

        /// <summary>Forgets the values in memory and reads the file again, as a new start of the game would.</summary>
        public static void Reload()
        {
            values.Clear();
            loaded = true;
            if (!File.Exists(Path)) return;
            foreach (string line in File.ReadAllLines(Path, Encoding.UTF8))
            {
                string[] f = line.Split('\t');
                if (f.Length != 3) continue;
                string key = Unescape(f[1]), val = Unescape(f[2]);
                switch (f[0])
                {
                    case "i": if (int.TryParse(val, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) values[key] = i; break;
                    case "f": if (float.TryParse(val, NumberStyles.Float, CultureInfo.InvariantCulture, out float x)) values[key] = x; break;
                    case "s": values[key] = val; break;
                }
            }
        }

        static void EnsureLoaded() { if (!loaded) Reload(); }
        internal static object Get(string key) { EnsureLoaded(); return key != null && values.TryGetValue(key, out object v) ? v : null; }
        internal static void Set(string key, object value) { EnsureLoaded(); if (key == null) throw new ArgumentNullException(nameof(key)); values[key] = value; }
        internal static void Delete(string key) { EnsureLoaded(); if (key != null) values.Remove(key); }
        internal static void DeleteAll() { EnsureLoaded(); values.Clear(); }

        internal static void Save()
        {
            EnsureLoaded();
            var sb = new StringBuilder();
            foreach (KeyValuePair<string, object> kv in values)
            {
                string kind, text;
                if (kv.Value is int i) { kind = "i"; text = i.ToString(CultureInfo.InvariantCulture); }
                else if (kv.Value is float x) { kind = "f"; text = x.ToString("R", CultureInfo.InvariantCulture); }
                else { kind = "s"; text = (string)kv.Value; }
                sb.Append(kind).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(text)).Append('\n');
            }
            string dir = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(Path));
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllText(Path, sb.ToString(), new UTF8Encoding(false));
        }

        static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }
        static string Unescape(string s)
        {
            var sb = new StringBuilder(s.Length);
            for (int k = 0; k < s.Length; k++)
            {
                char c = s[k];
                if (c != '\\' || k + 1 >= s.Length) { sb.Append(c); continue; }
                char n = s[++k];
                sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
            }
            return sb.ToString();
        }
    }

    /// <summary>The objects that Resources serves: the host registers them under a path (relative to a Resources
    /// folder, no extension). A registered scene object becomes a prefab, kept out of the scene.</summary>
    public static class Assets
    {
        internal struct Entry { public string path; public Object obj; }
        static readonly List<Entry> entries = new List<Entry>();
        static Assets() { Host.OnReset += () => entries.Clear(); }

        public static void Register(string path, Object obj)
        {
            if (Object.IsNull(obj)) throw new ArgumentNullException(nameof(obj));
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go != null && go.transform.parent == null && !go.isPrefabRoot)
            {
                go.isPrefabRoot = true;
                Host.UnregisterRoot(go);
            }
            entries.Add(new Entry { path = Normalize(path), obj = obj });
        }

        internal static string Normalize(string path) { return (path ?? "").Replace('\\', '/').Trim('/'); }
        internal static IEnumerable<Entry> At(string path) { return entries.Where(e => e.path == path && !Object.IsNull(e.obj)).ToList(); }
        internal static IEnumerable<Entry> Under(string folder)
        {
            return entries.Where(e => !Object.IsNull(e.obj) &&
                (folder.Length == 0 || e.path == folder || e.path.StartsWith(folder + "/", StringComparison.Ordinal))).ToList();
        }
        /// <summary>The object as the type: itself, its GameObject, or the GameObject's component of that type.</summary>
        internal static Object As(Object o, Type type)
        {
            if (type.IsInstanceOfType(o)) return o;
            if (type == typeof(GameObject) && o is Component c) return c.gameObject;
            if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = o as GameObject ?? (o as Component)?.gameObject;
                if (go != null) return go.GetComponent(type);
            }
            return null;
        }
    }

    /// <summary>The host's side of Input: set axes, keys, buttons and the mouse; scripts read them through Input.</summary>
    public static class HostInput
    {
        public static Vector3 mousePosition { get { return InputState.mouse; } set { InputState.mouse = value; } }
        public static void SetAxis(string name, float value) { InputState.SetAxis(name, value); }
        public static void SetKey(KeyCode key, bool down) { InputState.KeySwitch(key).Set(down); }
        public static void SetButton(string name, bool down) { InputState.Button(name).Set(down); }
        public static void SetMouseButton(int button, bool down) { InputState.Mouse(button).Set(down); }
    }

    internal static class InputState
    {
        internal sealed class Switch
        {
            bool state, before;
            int changeFrame = -1;
            public bool Held { get { return state; } }
            public bool Down { get { return state && !before && Time.frameCount == changeFrame; } }
            public bool Up { get { return !state && before && Time.frameCount == changeFrame; } }
            public void Set(bool value)
            {
                int frame = TargetFrame();
                if (changeFrame != frame) { before = state; changeFrame = frame; }
                state = value;
            }
        }

        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly Dictionary<KeyCode, Switch> keys = new Dictionary<KeyCode, Switch>();
        static readonly Dictionary<string, Switch> buttons = new Dictionary<string, Switch>();
        static readonly Dictionary<int, Switch> mouseButtons = new Dictionary<int, Switch>();
        internal static Vector3 mouse;
        static int lastEndedFrame = Time.frameCount;

        static InputState()
        {
            Host.OnReset += () => { Clear(); lastEndedFrame = 0; };
            Host.OnFrameEnd += () => { lastEndedFrame = Time.frameCount; };
        }

        internal static void Clear() { axes.Clear(); keys.Clear(); buttons.Clear(); mouseButtons.Clear(); mouse = Vector3.zero; }

        /// <summary>The frame a change made now shows in: the next one between frames, else the running one.</summary>
        static int TargetFrame() { return Time.frameCount <= lastEndedFrame ? Time.frameCount + 1 : Time.frameCount; }

        internal static float Axis(string name) { return name != null && axes.TryGetValue(name, out float v) ? v : 0f; }
        internal static void SetAxis(string name, float value) { axes[name] = value; }

        internal static Switch KeySwitch(KeyCode key)
        {
            if (key >= KeyCode.Mouse0 && key <= KeyCode.Mouse6) return Mouse(key - KeyCode.Mouse0);
            if (!keys.TryGetValue(key, out Switch s)) keys[key] = s = new Switch();
            return s;
        }
        internal static Switch Button(string name)
        {
            if (!buttons.TryGetValue(name ?? "", out Switch s)) buttons[name ?? ""] = s = new Switch();
            return s;
        }
        internal static Switch Mouse(int button)
        {
            if (!mouseButtons.TryGetValue(button, out Switch s)) mouseButtons[button] = s = new Switch();
            return s;
        }
    }
}
