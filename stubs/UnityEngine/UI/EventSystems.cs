// Stand-in for the Unity engine: the EventSystem (keyboard focus and its use, pointer over UI) and its events.
using System.Collections.Generic;
using UnityEngine.UI;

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

        // Keyboard use of the selected object, as the standalone input module gives it: Up/Down
        // move the focus (or an open dropdown list's value), Left/Right step a slider, Return submits.
        protected virtual void Update()
        {
            if (selected == null || !selected.activeInHierarchy) return;
            int dir = Input.GetKeyDown(KeyCode.DownArrow) ? 1 : Input.GetKeyDown(KeyCode.UpArrow) ? -1 : 0;
            DropdownBase dropdown = selected.GetComponent<DropdownBase>();
            bool open = dropdown != null && dropdown.isOpen;
            if (open && dir != 0) dropdown.value += dir;
            else if (dir != 0)
            {
                var all = new List<Selectable>();
                foreach (GameObject g in Engine.objects)
                    if (g.transform.parent == null) all.AddRange(g.GetComponentsInChildren<Selectable>());
                all.RemoveAll(x => !x.isActiveAndEnabled);
                int i = all.FindIndex(x => x.gameObject == selected);
                if (i >= 0 && i + dir >= 0 && i + dir < all.Count) SetSelectedGameObject(all[i + dir].gameObject);
            }
            else if (selected.GetComponent<Slider>() is Slider slider)
            {
                int step = Input.GetKeyDown(KeyCode.RightArrow) ? 1 : Input.GetKeyDown(KeyCode.LeftArrow) ? -1 : 0;
                slider.value += step * (slider.wholeNumbers ? 1 : (slider.maxValue - slider.minValue) / 10);
            }
            if (!Input.GetButtonDown("Submit")) return;
            if (open) dropdown.Hide();
            else if (dropdown != null) dropdown.Show();
            else Press(selected);
        }

        // A click or Submit: a Button's onClick, or a Toggle flipped, when that part is enabled.
        internal static void Press(GameObject go)
        {
            if (go.GetComponent<Button>() is Button b) { if (b.isActiveAndEnabled) b.onClick.Invoke(); }
            else if (go.GetComponent<Toggle>() is Toggle t && t.isActiveAndEnabled) t.isOn = !t.isOn;
        }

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
