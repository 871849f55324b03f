// Stand-in for Unity's UI event system (UnityEngine.EventSystems.EventSystem, ExecuteEvents).
// No screen raycasts run here: the host delivers pointer events through ExecuteEvents, as the input module would,
// and the event system remembers what the pointer is over and which object is selected.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();
        public static EventSystem current => systems.Count > 0 ? systems[systems.Count - 1] : null;

        internal GameObject pointerOver;
        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;

        public bool IsPointerOverGameObject() => pointerOver != null && pointerOver.activeInHierarchy;

        void OnEnable() => systems.Add(this);
        void OnDisable() => systems.Remove(this);
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static readonly EventFunction<IPointerEnterHandler> pointerEnterHandler = (h, d) => h.OnPointerEnter((PointerEventData)d);
        public static readonly EventFunction<IPointerExitHandler> pointerExitHandler = (h, d) => h.OnPointerExit((PointerEventData)d);
        public static readonly EventFunction<IPointerClickHandler> pointerClickHandler = (h, d) => h.OnPointerClick((PointerEventData)d);

        /// Runs the event on every active handler component of the target; true if one handled it.
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null || !target.activeInHierarchy) return false;
            EventSystem es = EventSystem.current;
            if (es != null && (Delegate)functor == pointerEnterHandler) es.pointerOver = target;
            if (es != null && (Delegate)functor == pointerExitHandler && es.pointerOver == target) es.pointerOver = null;
            bool handled = false;
            foreach (Component c in target.GetComponents<Component>())
            {
                if (c is T handler && (!(c is Behaviour b) || b.enabled))
                {
                    functor(handler, eventData);
                    handled = true;
                }
            }
            return handled;
        }
    }
}
