// Stand-in for Unity UI (UnityEngine.UI): graphics, buttons, toggles and sliders holding their state; nothing is drawn.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        public virtual Color color { get => m_Color; set => m_Color = value; }
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        public string text { get => m_Text; set => m_Text = value ?? ""; }
        public TextAnchor alignment;
        public HorizontalWrapMode horizontalOverflow;
        public VerticalWrapMode verticalOverflow;
        public FontStyle fontStyle;
    }

    [RequireComponent(typeof(RectTransform))]
    public class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        [SerializeField] Graphic m_TargetGraphic;
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public Image image { get => m_TargetGraphic as Image; set => m_TargetGraphic = value; }
        /// <summary>
        /// Only the flag is read in this stub; Unity's also gives false under a CanvasGroup that
        /// blocks interaction.
        /// </summary>
        public virtual bool IsInteractable() => m_Interactable;

        /// <summary>As Unity does, the graphic on the same object is the target (image) when none was set.</summary>
        protected virtual void Awake()
        {
            if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Graphic>();
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // The event data is ignored, so any pointer button fires onClick in this stub; Unity's
            // Button presses only for the left button.
            if (IsActive() && IsInteractable()) m_OnClick.Invoke();
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;
        readonly List<Toggle> m_Toggles = new List<Toggle>();
        internal void Register(Toggle t) { if (!m_Toggles.Contains(t)) m_Toggles.Add(t); }
        internal void Unregister(Toggle t) { m_Toggles.Remove(t); }
        internal bool AnyTogglesOn() => m_Toggles.Exists(t => t.isOn);
        internal void NotifyToggleOn(Toggle on)
        {
            foreach (Toggle t in m_Toggles.ToArray()) if (t != on) t.isOn = false;
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }
        [SerializeField] bool m_IsOn;
        [SerializeField] ToggleGroup m_Group;
        ToggleEvent m_OnValueChanged = new ToggleEvent();
        public ToggleEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        public ToggleGroup group
        {
            get => m_Group;
            set
            {
                if (m_Group != null) m_Group.Unregister(this);
                m_Group = value;
                if (m_Group != null) m_Group.Register(this);
                if (m_IsOn && m_Group != null && IsActive()) m_Group.NotifyToggleOn(this);
            }
        }

        /// <summary>Setting raises onValueChanged; in a group, turning on turns the others off and the last one on stays on.</summary>
        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                if (m_Group != null && m_Group.isActiveAndEnabled && IsActive() && (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff)))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this);
                }
                m_OnValueChanged.Invoke(m_IsOn);
            }
        }

        protected override void Awake()
        {
            base.Awake();
            if (m_Group != null) m_Group.Register(this);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Any pointer button toggles in this stub; Unity's Toggle reacts to the left button
            // only.
            if (IsActive() && IsInteractable()) isOn = !isOn;
        }
    }

    public class Slider : Selectable
    {
        [SerializeField] float m_Value;
        [SerializeField] RectTransform m_HandleRect;
        /// <summary>
        /// Setting clamps to 0..1 and raises no event in this stub; Unity's Slider clamps to
        /// minValue..maxValue, invokes onValueChanged and moves the handle.
        /// </summary>
        public float value { get => m_Value; set => m_Value = Mathf.Clamp01(value); }
        public RectTransform handleRect { get => m_HandleRect; set => m_HandleRect = value; }
    }

    public class ContentSizeFitter : UIBehaviour
    {
        /// <summary>Nothing is laid out here: text has no measured size, so the rect keeps its size.</summary>
        public void SetLayoutHorizontal() { }
    }
}
