// Stand-in for Unity's scene loading (UnityEngine.SceneManagement) and the inspector attributes src/ uses.
// LoadScene records the scene and, at the end of the frame, clears the current scene's objects; the host
// may build the next scene through StandIn.Host.SceneBuilder.
using System;
using StandIn;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
        public string name { get; internal set; }
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        static Scene current = new Scene { buildIndex = -1, name = "" };
        static Scene? pending;
        /// <summary>Every scene loaded since the last reset, in order (index or name as asked).</summary>
        public static readonly System.Collections.Generic.List<string> Loaded = new System.Collections.Generic.List<string>();

        static SceneManager() { Host.OnReset += () => { current = new Scene { buildIndex = -1, name = "" }; pending = null; Loaded.Clear(); }; }

        public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }
        /// <summary>
        /// The mode is ignored in this stub, so Additive still clears the current scene when the
        /// load runs, unlike Unity, which keeps already loaded scenes with Additive.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            // The name is the index as text in this stub, where Unity gives the scene file's name.
            pending = new Scene { buildIndex = sceneBuildIndex, name = sceneBuildIndex.ToString() };
            Loaded.Add(sceneBuildIndex.ToString());
        }
        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            pending = new Scene { buildIndex = -1, name = sceneName };
            Loaded.Add(sceneName);
        }

        internal static void RunPendingLoad()
        {
            if (pending == null) return;
            current = pending.Value;
            pending = null;
            Host.ClearScene();
            Host.SceneBuilder?.Invoke(current.buildIndex, current.name);
        }
    }
}

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute { public readonly string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute { public readonly float height; public SpaceAttribute(float height) { this.height = height; } }
    [AttributeUsage(AttributeTargets.Class)]
    public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
