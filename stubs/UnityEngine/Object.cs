// Stand-in for Unity's object model (UnityEngine.Object, GameObject, Component, Behaviour, MonoBehaviour).
// Written from Unity's documented behaviour; nothing is drawn. The player loop lives in Host.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    /// <summary>
    /// Models Unity's object model. Objects count as null once destroyed, and each GameObject keeps
    /// an ordered component list that starts with its Transform. Activation, enabling, destruction,
    /// coroutines and Invoke calls are handed to Host, which runs the lifecycle. Every Instantiate
    /// overload goes through Cloner.Clone. The Find methods search only objects that Host returns
    /// and that are active in the hierarchy.
    /// </summary>
    public class Object
    {
        static int nextId = 1;
        internal readonly int instanceId = nextId++;
        internal bool destroyed;
        internal bool destroyPending;
        string objName = "";

        public virtual string name { get { return objName; } set { objName = value ?? ""; } }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other)
        {
            if (other == null) return IsNull(this);
            return other is Object o && this == o;
        }
        public override int GetHashCode() { return instanceId; }

        // ---- Instantiate ----
        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, null, null, true); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        { return (T)Cloner.Clone(original, position, rotation, null, true); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        { return (T)Cloner.Clone(original, position, rotation, parent, true); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Clone(original, null, null, parent, false); }
        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object
        { return (T)Cloner.Clone(original, null, null, parent, instantiateInWorldSpace); }
        public static Object Instantiate(Object original) { return Cloner.Clone(original, null, null, null, true); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, position, rotation, null, true); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Cloner.Clone(original, position, rotation, parent, true); }
        public static Object Instantiate(Object original, Transform parent) { return Cloner.Clone(original, null, null, parent, false); }
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Cloner.Clone(original, null, null, parent, instantiateInWorldSpace); }

        // ---- Destroy ----
        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            if (obj is Transform) { Debug.LogError("Destroying the transform component is not permitted."); return; }
            Host.ScheduleDestroy(obj, t);
        }
        public static void DestroyObject(Object obj) { Destroy(obj, 0f); }
        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
        /// <summary>
        /// The allowDestroyingAssets argument is ignored in this stub, so an asset is destroyed
        /// either way. Unity refuses to destroy an asset unless that argument is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { if (!IsNull(obj)) Host.DestroyNow(obj); }

        // ---- Find ----
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfType(Type type)
        {
            var list = new List<Object>();
            foreach (GameObject go in Host.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type == typeof(GameObject)) { list.Add(go); continue; }
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c)) list.Add(c);
            }
            return list.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool isPrefabRoot;
        internal bool keepOnLoad;
        Transform tr;

        /// <summary>
        /// Tag is a plain field in this stub, so any string is accepted and FindWithTag gives null
        /// for an unknown tag. Unity throws when an undefined tag is assigned or searched for.
        /// </summary>
        public string tag = "Untagged";
        /// <summary>
        /// Any int is accepted in this stub. Unity logs an error and rejects a layer outside 0 to
        /// 31.
        /// </summary>
        public int layer;
        public bool isStatic;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            tr = new Transform();
            tr.Attach(this);
            components.Add(tr);
            Host.RegisterRoot(this);
            foreach (Type t in types) AddComponent(t);
        }
        // Used by the cloner: the transform comes with the copy.
        internal GameObject(string name, Transform cloneTransform)
        {
            this.name = name;
            tr = cloneTransform;
            tr.Attach(this);
            components.Add(tr);
        }

        public Transform transform { get { return tr; } }
        public bool activeSelf { get { return activeSelfFlag; } }
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = tr; t != null; t = t.parentInternal)
                    if (!t.gameObject.activeSelfFlag) return false;
                return true;
            }
        }
        // True when the object is part of the running scene (not a prefab or a registered resource).
        internal bool inScene
        {
            get
            {
                if (destroyed) return false;
                Transform t = tr;
                while (t.parentInternal != null) t = t.parentInternal;
                return !t.gameObject.isPrefabRoot && !t.gameObject.destroyed;
            }
        }
        internal bool Live { get { return inScene && activeInHierarchy; } }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            bool was = Live;
            activeSelfFlag = value;
            if (inScene)
            {
                if (was && !Live) Host.Deactivated(this);
                else if (!was && Live) Host.Activated(this);
            }
        }

        internal void ReplaceTransform(Transform nt)
        {
            int i = components.IndexOf(tr);
            nt.CopyFrom(tr);
            tr.destroyed = true;
            components[i] = nt;
            tr = nt;
            nt.Attach(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == tr.GetType()) return tr;
                var nt = (Transform)Activator.CreateInstance(type, true);
                ReplaceTransform(nt);
                return nt;
            }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && GetComponent(req) == null) AddComponent(req);
            var c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            components.Add(c);
            c.OnAdded();
            if (Live) Host.Activated(this, c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }
        public T GetComponentInChildren<T>() { return tr.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return tr.GetComponentsInChildren<T>(includeInactive); }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.Trim('/').Split('/');
                foreach (GameObject root in Host.SceneRoots())
                    if (root.name == parts[0] && root.activeInHierarchy)
                    {
                        Transform t = parts.Length > 1 ? root.transform.Find(string.Join("/", parts.Skip(1))) : root.transform;
                        if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
                return null;
            }
            return Host.SceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
        public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
        public static GameObject FindWithTag(string tag) { return Host.SceneObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy); }
        public static GameObject[] FindGameObjectsWithTag(string tag) { return Host.SceneObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray(); }
    }

    public class Component : Object
    {
        GameObject go;
        internal void Attach(GameObject g) { go = g; }
        internal virtual void OnAdded() { }
        internal virtual void OnCloned(Component source) { }

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public override string name { get { return go != null ? go.name : base.name; } set { if (go != null) go.name = value; else base.name = value; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(transform, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(Transform t, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy) return;
            list.AddRange(t.gameObject.GetComponents<T>());
            foreach (Transform c in t.childList) Collect(c, includeInactive, list);
        }
    }

    public class Behaviour : Component
    {
        bool enabledFlag = true;
        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value) return;
                enabledFlag = value;
                if (this is MonoBehaviour mb && gameObject != null && gameObject.Live) Host.EnabledChanged(mb);
                else OnEnabledChanged();
            }
        }
        internal virtual void OnEnabledChanged() { }
        public bool isActiveAndEnabled { get { return enabledFlag && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, enableCalled, started, startPending;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal readonly List<Host.InvokeEntry> invokes = new List<Host.InvokeEntry>();

        public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            IEnumerator e = Messages.Call(this, methodName, value, true) as IEnumerator;
            if (e == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return Host.StartCoroutine(this, e, methodName);
        }
        public void StopCoroutine(string methodName) { foreach (Coroutine c in coroutines.ToArray()) if (c.methodName == methodName) Host.StopCoroutine(this, c); }
        public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in coroutines.ToArray()) if (c.Holds(routine)) Host.StopCoroutine(this, c); }
        public void StopAllCoroutines() { foreach (Coroutine c in coroutines.ToArray()) Host.StopCoroutine(this, c); }

        public void Invoke(string methodName, float time) { Host.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Host.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { invokes.Clear(); }
        public void CancelInvoke(string methodName) { invokes.RemoveAll(i => i.method == methodName); }
        public bool IsInvoking(string methodName) { return invokes.Any(i => i.method == methodName); }

        public static void print(object message) { Debug.Log(message); }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal string methodName;
        internal MonoBehaviour owner;
        internal bool done;
        internal object waitingFor;
        internal float resumeAt;
        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.methodName = methodName;
            stack.Push(routine);
        }
        internal bool Holds(IEnumerator e) { return stack.Contains(e); }
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }
}
