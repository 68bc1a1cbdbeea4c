// Plain stand-in for the Unity engine's event system (UnityEngine.EventSystems), so the game's scripts
// can run without Unity. Pointer events are sent by the start program (its click command) to the
// handlers on the clicked object.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public struct RaycastResult
    {
    }

    // A pointer event's data (its event system is not kept: nothing here reads it)
    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem)
        {
        }

        // Screen position of the pointer
        public Vector2 position { get; set; }

        // The pointer moved while held (a drag, not a click): the start program's clicks never drag
        public bool dragging { get; }
    }

    public class EventSystem : MonoBehaviour
    {
        // Every event system added to an object, in that order
        internal static readonly List<EventSystem> All = new List<EventSystem>();

        // The event system of the scene: the first enabled one on an active object
        public static EventSystem current
        {
            get { return All.Find(e => e.enabled && e.gameObject.activeInHierarchy); }
        }

        internal override void OnAdded() => All.Add(this);
        internal override void OnRemoved() => All.Remove(this);
    }
}
