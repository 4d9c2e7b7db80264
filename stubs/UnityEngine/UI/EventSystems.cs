// Stand-in for the Unity engine: the EventSystem (keyboard focus, pointer over UI) and its events.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
        public GameObject selectedObject { get; set; }
    }

    public class EventSystem : MonoBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();
        // Set by the player loop while a click acts on a UI element.
        public static bool pointerOverUI;
        GameObject selected;
        bool selecting;

        // The last EventSystem that awoke and is not destroyed (also while disabled).
        public static EventSystem current
        {
            get { systems.RemoveAll(s => s == null); return systems.Count > 0 ? systems[systems.Count - 1] : null; }
            set { systems.Remove(value); if (value == null) systems.Clear(); else systems.Add(value); }
        }

        public GameObject currentSelectedGameObject => selected;

        protected virtual void Awake() { systems.Remove(this); systems.Add(this); }
        protected virtual void OnDestroy() { systems.Remove(this); }

        public bool IsPointerOverGameObject() => pointerOverUI;

        public void SetSelectedGameObject(GameObject go)
        {
            if (selecting || go == selected) return;
            selecting = true;
            try
            {
                var data = new BaseEventData(this) { selectedObject = go };
                GameObject old = selected;
                foreach (Component c in Handlers(old)) if (c is IDeselectHandler d) d.OnDeselect(data);
                selected = go;
                foreach (Component c in Handlers(go)) if (c is ISelectHandler s) s.OnSelect(data);
            }
            finally { selecting = false; }
        }

        // Like Unity's ExecuteEvents: components of an active object, behaviours only when enabled.
        static List<Component> Handlers(GameObject go)
        {
            var list = new List<Component>();
            if (go == null || !go.activeInHierarchy) return list;
            foreach (Component c in go.GetComponents<Component>())
                if (c is IEventSystemHandler && (!(c is Behaviour b) || b.enabled)) list.Add(c);
            return list;
        }
    }
}
