// Stand-in for the Unity engine: UnityEngine.Events (UnityEvent, UnityAction) and UnityEngine.UI
// (Graphic, Image, Text, Selectable, Button, Toggle, ToggleGroup, Slider, Scrollbar, Dropdown,
// ScrollRect). Controls keep their state and raise their events; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        List<UnityAction> m_lstCall = new List<UnityAction>();
        public void AddListener(UnityAction call) { m_lstCall.Add(call); }
        public void RemoveAllListeners() { m_lstCall.Clear(); }
        public void Invoke() { foreach (UnityAction call in m_lstCall.ToArray()) call(); }
    }

    public class UnityEvent<T0>
    {
        List<UnityAction<T0>> m_lstCall = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { m_lstCall.Add(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in m_lstCall.ToArray()) call(arg0); }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public enum CanvasUpdate { }

    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        float m_fFillAmount = 1f;
        public Sprite sprite { get; set; }
        public float fillAmount { get { return m_fFillAmount; } set { m_fFillAmount = Mathf.Clamp01(value); } }
    }

    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged { get; } = new ToggleEvent();
        bool m_bIsOn;
        ToggleGroup m_group;

        public ToggleGroup group
        {
            get { return m_group; }
            set
            {
                if (m_group != null) m_group.m_lstToggle.Remove(this);
                m_group = value;
                if (m_group == null) return;
                m_group.m_lstToggle.Add(this);
                if (m_bIsOn) m_group.TurnOthersOff(this);
            }
        }

        // Raises onValueChanged only on a change. In a group that cannot be all off, the one
        // that is on stays on; turning one on turns the others off.
        public bool isOn
        {
            get { return m_bIsOn; }
            set
            {
                if (value == m_bIsOn) return;
                if (!value && m_group != null && !m_group.allowSwitchOff && !m_group.AnyOtherOn(this)) return;
                m_bIsOn = value;
                if (value && m_group != null) m_group.TurnOthersOff(this);
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        internal List<Toggle> m_lstToggle = new List<Toggle>();
        /// <summary>
        /// Always false here and cannot be set, unlike Unity's ToggleGroup, where allowSwitchOff is
        /// a settable property.
        /// </summary>
        public bool allowSwitchOff { get; }

        internal bool AnyOtherOn(Toggle t) { return m_lstToggle.Exists(x => x != t && x.isOn); }
        internal void TurnOthersOff(Toggle t)
        {
            foreach (Toggle other in m_lstToggle.ToArray()) if (other != t) other.isOn = false;
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged { get; } = new SliderEvent();
        float m_fValue;
        /// <summary>
        /// The range is fixed at 0 to 1 here; in Unity, minValue and maxValue are settable.
        /// </summary>
        public float minValue { get; } = 0f;
        public float maxValue { get; } = 1f;

        // Clamped to minValue..maxValue; onValueChanged on a change.
        public float value
        {
            get { return m_fValue; }
            set
            {
                float f = Mathf.Clamp(value, minValue, maxValue);
                if (f == m_fValue) return;
                m_fValue = f;
                onValueChanged.Invoke(f);
            }
        }
    }

    public class Scrollbar : Selectable
    {
        public class ScrollEvent : UnityEvent<float> { }
        public ScrollEvent onValueChanged { get; } = new ScrollEvent();
        float m_fValue;
        public float value
        {
            get { return m_fValue; }
            set
            {
                float f = Mathf.Clamp01(value);
                if (f == m_fValue) return;
                m_fValue = f;
                onValueChanged.Invoke(f);
            }
        }
    }

    public class Dropdown : Selectable
    {
        public class DropdownEvent : UnityEvent<int> { }
        public class OptionData
        {
            /// <summary>
            /// The text argument is dropped, while in Unity it becomes the option's text.
            /// </summary>
            public OptionData(string text) { }
        }
        public DropdownEvent onValueChanged { get; } = new DropdownEvent();
        public List<OptionData> options { get; } = new List<OptionData>();
        int m_nValue;

        // Within the options when there are some; onValueChanged on a change.
        public int value
        {
            get { return m_nValue; }
            set
            {
                int n = options.Count > 0 ? Mathf.Clamp(value, 0, options.Count - 1) : value;
                if (n == m_nValue) return;
                m_nValue = n;
                onValueChanged.Invoke(n);
            }
        }
    }

    // Scrolls nothing on its own: no drag or inertia, so StopMovement has nothing to stop.
    public class ScrollRect : MonoBehaviour
    {
        public void StopMovement() { }
        protected virtual void LateUpdate() { }
        public virtual void Rebuild(CanvasUpdate executing) { }
    }
}
