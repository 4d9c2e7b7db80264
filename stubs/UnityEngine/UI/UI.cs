// Stand-in for the Unity engine: UI components (values kept, no drawing or layout engine).
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
        public int horizontal => left + right;
        public int vertical => top + bottom;
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        Material mat;
        // Each graphic gets its own material on first read.
        public virtual Material material
        {
            // With no material set, Unity returns one shared default UI material instead of making
            // one per graphic, so this stub gives each graphic a separate material carrying its
            // name.
            get { if (mat == null) mat = new Material { name = name }; return mat; }
            set { mat = value; }
        }
    }

    public class Image : Graphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public Sprite sprite;
        public Type type;

        public void SetNativeSize()
        {
            if (sprite == null || sprite.rect.width <= 0 || sprite.rect.height <= 0) return;
            RectTransform rt = GetComponent<RectTransform>();
            if (rt != null) rt.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }

    public struct SpriteState
    {
        public Sprite highlightedSprite, pressedSprite, selectedSprite, disabledSprite;
    }

    public class Selectable : MonoBehaviour
    {
        public SpriteState spriteState;
        public virtual void Select()
        {
            EventSystem es = EventSystem.current;
            if (es != null) es.SetSelectedGameObject(gameObject);
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        ButtonClickedEvent click = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => click; set => click = value; }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        ToggleEvent changed = new ToggleEvent();
        public ToggleEvent onValueChanged { get => changed; set => changed = value; }
        bool on;
        public bool isOn
        {
            get => on;
            set { if (on == value) return; on = value; changed.Invoke(value); }
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        SliderEvent changed = new SliderEvent();
        public SliderEvent onValueChanged { get => changed; set => changed = value; }
        float min, max = 1, val;
        bool whole;
        public float minValue { get => min; set { min = value; this.value = val; } }
        public float maxValue { get => max; set { max = value; this.value = val; } }
        public bool wholeNumbers { get => whole; set { whole = value; this.value = val; } }
        public float value
        {
            get => val;
            set
            {
                float v = Mathf.Clamp(value, min, max);
                if (whole) v = Mathf.Round(v);
                if (v == val) return;
                val = v;
                changed.Invoke(v);
            }
        }
    }

    // Shared by Dropdown and TMPro.TMP_Dropdown: the options, the chosen index and the shown list.
    public abstract class DropdownBase : Selectable
    {
        public class OptionData
        {
            public string text;
            public Sprite image;
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
        }
        public class DropdownEvent : UnityEvent<int> { }
        List<OptionData> opts = new List<OptionData>();
        public List<OptionData> options { get => opts; set { opts = value; RefreshShownValue(); } }
        DropdownEvent changed = new DropdownEvent();
        public DropdownEvent onValueChanged { get => changed; set => changed = value; }
        int val;
        public int value
        {
            get => val;
            set
            {
                int v = value < 0 ? 0 : value > opts.Count - 1 ? opts.Count - 1 : value;
                if (v == val || opts.Count == 0) return;
                val = v;
                RefreshShownValue();
                changed.Invoke(v);
            }
        }

        public void ClearOptions() { opts.Clear(); val = 0; RefreshShownValue(); }
        public void AddOptions(List<string> texts) { foreach (string t in texts) opts.Add(new OptionData(t)); RefreshShownValue(); }

        // The caption is the first text under the dropdown.
        public void RefreshShownValue()
        {
            // Unity writes the caption to the dropdown's assigned captionText field rather than
            // searching the children, and this stub also looks through inactive children.
            TMPro.TMP_Text caption = GetComponentInChildren<TMPro.TMP_Text>(true);
            if (caption != null) caption.text = val < opts.Count ? opts[val].text : "";
        }

        internal bool isOpen => transform.Find("Dropdown List") != null;

        public void Show()
        {
            if (!gameObject.activeInHierarchy || isOpen) return;
            new GameObject("Dropdown List").transform.SetParent(transform, false);
        }

        public void Hide()
        {
            Transform list = transform.Find("Dropdown List");
            if (list != null) Destroy(list.gameObject);
        }

        protected virtual void Update()
        {
            EventSystem es = EventSystem.current;
            // Unity's dropdown closes its list through the EventSystem's cancel event (OnCancel)
            // rather than by polling the Cancel button each frame here.
            if (Input.GetButtonDown("Cancel") && es != null && es.currentSelectedGameObject == gameObject) Hide();
        }
    }

    public class Dropdown : DropdownBase { }

    public class CanvasScaler : MonoBehaviour
    {
        public float matchWidthOrHeight;
    }

    public abstract class HorizontalOrVerticalLayoutGroup : MonoBehaviour
    {
        public RectOffset padding = new RectOffset();
        public TextAnchor childAlignment;
        public float spacing;
        public bool childForceExpandWidth = true, childForceExpandHeight = true, childControlWidth = true, childControlHeight = true;
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
}
