// Stand-in for Unity's event system (UnityEngine.EventSystems): the pointer handler interfaces, the event
// data, EventSystem (current, RaycastAll) and EventTrigger. Written from Unity's documented behaviour.
// RaycastAll acts as one GraphicRaycaster over a screen-space overlay canvas: it lists the active UI
// objects (an enabled Graphic with raycastTarget on, not inside a CanvasGroup that stops blocking raycasts)
// whose rectangle holds the pointer, the topmost (latest in hierarchy order) first. No input module runs:
// the host calls the handlers (OnPointerDown, OnDrop, ...) as Unity's event system would.
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }

    /// <summary>Base of the UI components.</summary>
    public abstract class UIBehaviour : MonoBehaviour { }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        /// <summary>The pointer's position in screen pixels.</summary>
        public Vector2 position { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
        /// <summary>The pointer position the hit was found at.</summary>
        public Vector2 screenPosition;
        /// <summary>The hit's place in the list, 0 for the topmost.</summary>
        public float index;
    }

    public class EventSystem : UIBehaviour
    {
        // Enabled event systems in the order they were enabled; current is the first, as in Unity.
        static readonly List<EventSystem> systems = new List<EventSystem>();
        static EventSystem() { Host.OnReset += () => systems.Clear(); }

        public static EventSystem current
        {
            get
            {
                systems.RemoveAll(s => IsNull(s));
                return systems.Count > 0 ? systems[0] : null;
            }
        }

        void OnEnable() { if (!systems.Contains(this)) systems.Add(this); }
        void OnDisable() { systems.Remove(this); }

        /// <summary>Fills raycastResults (cleared first) with the UI objects under eventData.position, topmost first.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            Vector2 p = eventData.position;
            var hits = new List<GameObject>();
            foreach (GameObject go in Host.SceneObjects())
            {
                if (!go.Live || !(go.transform is RectTransform rt)) continue;
                Graphic g = go.GetComponent<Graphic>();
                if (g == null || !g.enabled || !g.raycastTarget) continue;
                if (!rt.ContainsScreenPoint(p) || !BlocksRaycasts(go.transform)) continue;
                hits.Add(go);
            }
            for (int i = hits.Count - 1; i >= 0; i--)
                raycastResults.Add(new RaycastResult { gameObject = hits[i], screenPosition = p, index = raycastResults.Count });
        }

        // A graphic inside an enabled CanvasGroup whose blocksRaycasts is off is not hit.
        static bool BlocksRaycasts(Transform t)
        {
            for (; t != null; t = t.parent)
                foreach (CanvasGroup cg in t.gameObject.GetComponents<CanvasGroup>())
                    if (cg.enabled && !cg.blocksRaycasts) return false;
            return true;
        }
    }

    public enum EventTriggerType
    {
        PointerEnter = 0, PointerExit = 1, PointerDown = 2, PointerUp = 3, PointerClick = 4, Drag = 5, Drop = 6,
        Scroll = 7, UpdateSelected = 8, Select = 9, Deselect = 10, Move = 11, InitializePotentialDrag = 12,
        BeginDrag = 13, EndDrag = 14, Submit = 15, Cancel = 16
    }

    /// <summary>Runs the callbacks of its entries whose eventID matches the event it receives.</summary>
    public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        List<Entry> entries = new List<Entry>();
        public List<Entry> triggers { get { return entries ?? (entries = new List<Entry>()); } set { entries = value; } }

        void Execute(EventTriggerType id, BaseEventData eventData)
        {
            List<Entry> list = triggers;
            for (int i = 0, n = list.Count; i < n && i < list.Count; i++)
            {
                Entry e = list[i];
                if (e != null && e.eventID == id && e.callback != null) e.callback.Invoke(eventData);
            }
        }

        public virtual void OnPointerDown(PointerEventData eventData) { Execute(EventTriggerType.PointerDown, eventData); }
        public virtual void OnPointerUp(PointerEventData eventData) { Execute(EventTriggerType.PointerUp, eventData); }
    }
}
