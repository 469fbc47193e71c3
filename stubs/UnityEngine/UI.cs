// Stand-in for Unity's UI (uGUI): RectTransform and CanvasGroup (namespace UnityEngine), UnityEvent and
// UnityAction (UnityEngine.Events), and Graphic, Text, Image, Selectable, Button, Toggle (UnityEngine.UI).
// Written from Unity's documented behaviour; nothing is drawn. The UI is taken as one screen-space overlay
// canvas: a RectTransform's world position is in screen pixels, so its rect (sizeDelta around the pivot)
// is the screen area that EventSystem.RaycastAll tests (see EventSystems.cs).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A Transform with a rectangle: sizeDelta wide and high around the pivot (anchors taken as together).</summary>
    public sealed class RectTransform : Transform
    {
        Vector2 size = new Vector2(100f, 100f);
        Vector2 pivotPoint = new Vector2(0.5f, 0.5f);

        internal override void CopyLocal(Transform o)
        {
            base.CopyLocal(o);
            if (o is RectTransform r) { size = r.size; pivotPoint = r.pivotPoint; }
        }

        public Vector2 sizeDelta { get { return size; } set { size = value; } }
        /// <summary>The rectangle in the transform's local space, as Unity defines it (the pivot at the origin).</summary>
        public Rect rect { get { return new Rect(-pivotPoint.x * size.x, -pivotPoint.y * size.y, size.x, size.y); } }

        /// <summary>Whether a screen point falls inside the rectangle (as RectTransformUtility.RectangleContainsScreenPoint for an overlay canvas).</summary>
        internal bool ContainsScreenPoint(Vector2 screenPoint)
        {
            Vector3 local = InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, position.z));
            return rect.Contains(new Vector2(local.x, local.y));
        }
    }

    /// <summary>Modifies the alpha, interactability and raycast blocking of its object and every child.</summary>
    public sealed class CanvasGroup : Behaviour
    {
        float alphaValue = 1f;
        public float alpha { get { return alphaValue; } set { alphaValue = Mathf.Clamp01(value); } }
        public bool blocksRaycasts = true;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// Listeners added at run time (AddListener) are not serialized in Unity, so a copy made by Instantiate
    /// starts without them: a memberwise copy notices that the list is not its own and starts a new one.
    /// </summary>
    public abstract class UnityEventBase
    {
        [NonSerialized] List<Delegate> calls;
        [NonSerialized] UnityEventBase owner;

        internal List<Delegate> Calls
        {
            get
            {
                if (calls == null || !ReferenceEquals(owner, this)) { calls = new List<Delegate>(); owner = this; }
                return calls;
            }
        }
        internal void Add(Delegate d) { if (d != null) Calls.Add(d); }
        /// <summary>The listeners as they are when Invoke starts: adding or removing during Invoke counts from the next one.</summary>
        internal Delegate[] Snapshot() { return Calls.ToArray(); }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void Invoke() { foreach (Delegate d in Snapshot()) ((UnityAction)d)(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void Invoke(T0 arg0) { foreach (Delegate d in Snapshot()) ((UnityAction<T0>)d)(arg0); }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    /// <summary>Base of every drawn UI element; a Graphic brings a RectTransform with it.</summary>
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        string value = "";
        public string text { get { return value; } set { this.value = value ?? ""; } }
    }

    public class Image : MaskableGraphic
    {
        float fill = 1f;
        public Sprite sprite;
        /// <summary>How much of the image shows, clamped to 0..1.</summary>
        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        ButtonClickedEvent clicked = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return clicked; } set { clicked = value; } }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        bool on;
        public ToggleEvent onValueChanged = new ToggleEvent();
        /// <summary>Setting a new value sends onValueChanged with it, as Unity does.</summary>
        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value) return;
                on = value;
                onValueChanged?.Invoke(on);
            }
        }
    }
}
