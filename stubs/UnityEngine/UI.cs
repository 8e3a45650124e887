// Part of the stand-in for the Unity engine: UnityEvent and UnityAction, the EventSystem types and
// the uGUI components. Nothing is drawn; what the game sets is kept so that it can be read back.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    // Only runtime listeners exist here (no inspector), so the persistent count is always 0.
    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] internal readonly List<Delegate> listeners = new List<Delegate>();
        public int GetPersistentEventCount() => 0;
        public void RemoveAllListeners() => listeners.Clear();
        internal void Add(Delegate d) { if (d != null) listeners.Add(d); }
        internal void Remove(Delegate d) { int i = listeners.LastIndexOf(d); if (i >= 0) listeners.RemoveAt(i); }
        internal Delegate[] Snapshot() => listeners.ToArray();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void Invoke() { foreach (UnityAction a in Snapshot()) a(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in Snapshot()) a(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    // EventSystem.current is null unless the host sets one; no pointer is ever over the UI.
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
        public GameObject currentSelectedGameObject { get; private set; }
        public bool IsPointerOverGameObject() => false;
        public bool IsPointerOverGameObject(int pointerId) => false;
        /// <summary>
        /// Only stores the object here. Unity also sends deselect and select events to the old and
        /// new objects.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
    }

    public class BaseEventData
    {
        /// <summary>
        /// The argument is dropped in this stub. Unity's event data keeps the event system it was
        /// made for.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
        public GameObject selectedObject { get; set; }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left, Right, Middle }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
        public Vector2 delta { get; set; }
        public int pointerId { get; set; }
        public int clickCount { get; set; }
        public InputButton button { get; set; }
        public GameObject pointerPress { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public Material material { get; set; }
        public RectTransform rectTransform => transform as RectTransform;
        /// <summary>
        /// Sets the colour's alpha at once, and duration and ignoreTimeScale are unused. Unity
        /// fades the renderer's alpha over time and leaves color unchanged.
        /// </summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => color = new Color(color.r, color.g, color.b, alpha);
        public void SetAllDirty() { }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
        public Sprite sprite { get; set; }
        /// <summary>
        /// Setting overrideSprite replaces sprite in this stub. In Unity the override is kept
        /// apart, and sprite is unchanged.
        /// </summary>
        public Sprite overrideSprite { get => sprite; set => sprite = value; }
        public Type type { get; set; }
        public FillMethod fillMethod { get; set; } = FillMethod.Radial360;
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
        float fill = 1f;
        public bool fillClockwise { get; set; } = true;
        public bool preserveAspect { get; set; }
        /// <summary>
        /// Does nothing here. Unity resizes the rect to the sprite's pixel size.
        /// </summary>
        public void SetNativeSize() { }
    }

    public class Text : MaskableGraphic
    {
        string value = "";
        public string text { get => value; set => this.value = value ?? ""; }
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public float lineSpacing { get; set; } = 1f;
        public bool supportRichText { get; set; } = true;
        public bool resizeTextForBestFit { get; set; }
        public HorizontalWrapMode horizontalOverflow { get; set; }
        public VerticalWrapMode verticalOverflow { get; set; }
        /// <summary>
        /// Only an estimate, unlike Unity's font measurement. For example, 10 characters at
        /// fontSize 14 give 10 × 14 × 0.6 = 84. Font, wrapping and rich text are ignored, and
        /// preferredHeight always assumes one line.
        /// </summary>
        public float preferredWidth => value.Length * fontSize * 0.6f;
        public float preferredHeight => fontSize * lineSpacing;
    }

    public enum HorizontalWrapMode { Wrap, Overflow }
    public enum VerticalWrapMode { Truncate, Overflow }

    public class Selectable : UIBehaviour
    {
        Graphic target;
        public bool interactable { get; set; } = true;
        public Graphic targetGraphic { get => target ??= GetComponent<Graphic>(); set => target = value; }
        /// <summary>
        /// When the target is not an Image, this getter adds or fetches one and makes it the
        /// target. In Unity the getter returns null in that case.
        /// </summary>
        public Image image { get => targetGraphic as Image ?? AddImage(); set => target = value; }
        Image AddImage() { var i = GetComponent<Image>() ?? gameObject.AddComponent<Image>(); target = i; return i; }
        public bool IsInteractable() => interactable && isActiveAndEnabled;
        /// <summary>
        /// Does nothing here. Unity makes this the EventSystem's selected object.
        /// </summary>
        public virtual void Select() { }
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        ButtonClickedEvent click = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => click; set => click = value; }
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        bool on;
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        // As in Unity, a change sends onValueChanged.
        public bool isOn
        {
            get => on;
            set { if (on == value) return; on = value; onValueChanged.Invoke(value); }
        }
        public void SetIsOnWithoutNotify(bool value) => on = value;
    }

    public class InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        string value = "";
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public int characterLimit { get; set; }
        public Graphic placeholder { get; set; }
        public Text textComponent { get; set; }
        /// <summary>
        /// Always false in this stub, and nothing here ever invokes onEndEdit.
        /// </summary>
        public bool isFocused => false;
        public string text
        {
            get => value;
            set
            {
                string n = value ?? "";
                if (characterLimit > 0 && n.Length > characterLimit) n = n.Substring(0, characterLimit);
                if (n == this.value) return;
                this.value = n; onValueChanged.Invoke(n);
            }
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        [Serializable]
        public class OptionData
        {
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
            public OptionData(Sprite image) { this.image = image; }
            public OptionData(string text, Sprite image) { this.text = text; this.image = image; }
            public string text { get; set; }
            public Sprite image { get; set; }
        }

        List<OptionData> list = new List<OptionData>();
        int v;
        Text caption;
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
        public List<OptionData> options { get => list; set { list = value ?? new List<OptionData>(); RefreshShownValue(); } }
        // Made on first use when nothing set it, as a scene file would have.
        public Text captionText { get => caption ??= MakeCaption(); set => caption = value; }
        public Image captionImage { get; set; }
        public Text itemText { get; set; }

        Text MakeCaption()
        {
            var g = new GameObject("Label");
            g.transform.SetParent(transform, false);
            return g.AddComponent<Text>();
        }

        // As in Unity: clamped to the options, unchanged when there are none, and a change sends
        // onValueChanged.
        public int value
        {
            get => v;
            set
            {
                if (value == v || list.Count == 0) return;
                v = Mathf.Clamp(value, 0, list.Count - 1);
                RefreshShownValue();
                onValueChanged.Invoke(v);
            }
        }
        public void SetValueWithoutNotify(int value) { v = list.Count == 0 ? value : Mathf.Clamp(value, 0, list.Count - 1); RefreshShownValue(); }
        public void RefreshShownValue()
        {
            // With no options the caption keeps its old text here. Unity clears the caption in
            // that case.
            if (list.Count > 0 && v >= 0 && v < list.Count) captionText.text = list[v].text ?? "";
        }
        public void AddOptions(List<string> options) { foreach (var s in options) list.Add(new OptionData(s)); RefreshShownValue(); }
        public void AddOptions(List<OptionData> options) { list.AddRange(options); RefreshShownValue(); }
        /// <summary>
        /// The caption is not refreshed here, so it keeps the last option's text. Unity's
        /// ClearOptions also refreshes the shown value, which empties the caption.
        /// </summary>
        public void ClearOptions() { list.Clear(); v = 0; }
    }

    public class ScrollRect : UIBehaviour
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }
        public enum ScrollbarVisibility { Permanent, AutoHide, AutoHideAndExpandViewport }
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

        RectTransform contentRect, viewportRect;
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
        // Made on first use when nothing set them, as a scene file would have.
        public RectTransform content { get => contentRect ??= MakeChild("Content", viewport); set => contentRect = value; }
        public RectTransform viewport { get => viewportRect ??= MakeChild("Viewport", (RectTransform)transform); set => viewportRect = value; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public MovementType movementType { get; set; } = MovementType.Elastic;
        public float elasticity { get; set; } = 0.1f;
        public bool inertia { get; set; } = true;
        public float decelerationRate { get; set; } = 0.135f;
        public float scrollSensitivity { get; set; } = 1f;
        public Vector2 velocity { get; set; }
        /// <summary>
        /// Plain stored values in this stub: setting them neither moves content nor sends
        /// onValueChanged, both of which happen in Unity.
        /// </summary>
        public float horizontalNormalizedPosition { get; set; }
        public float verticalNormalizedPosition { get; set; }
        public Vector2 normalizedPosition
        {
            get => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);
            set { horizontalNormalizedPosition = value.x; verticalNormalizedPosition = value.y; }
        }
        public void StopMovement() => velocity = Vector2.zero;

        RectTransform MakeChild(string name, RectTransform parent)
        {
            var g = new GameObject(name);
            g.transform.SetParent(parent, false);
            return (RectTransform)g.transform;
        }
    }
}

namespace UnityEngine
{
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
}
