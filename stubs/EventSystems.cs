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

    public class PointerEventData
    {
        readonly EventSystem m_EventSystem;

        public PointerEventData(EventSystem eventSystem)
        {
            m_EventSystem = eventSystem;
        }

        // Screen position of the pointer
        public Vector2 position { get; set; }

        // The pointer moved while held (a drag, not a click)
        public bool dragging { get; set; }
    }

    public class EventSystem : MonoBehaviour
    {
        static readonly List<EventSystem> s_All = new List<EventSystem>();
        static EventSystem s_Current;

        // The event system of the scene: the one set, else the first enabled one on an active object
        public static EventSystem current
        {
            get
            {
                if (s_Current == null)
                {
                    s_Current = s_All.Find(e => e != null && e.enabled && Physics.InScene(e.gameObject));
                }
                return s_Current;
            }
            set { s_Current = value; }
        }

        internal static void Reset()
        {
            s_All.Clear();
            s_Current = null;
        }

        internal override void OnAdded()
        {
            base.OnAdded();
            s_All.Add(this);
        }

        internal override void OnRemoved()
        {
            s_All.Remove(this);
            base.OnRemoved();
        }
    }
}
