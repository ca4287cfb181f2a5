// Stand-in for UnityEngine.UI: the widgets hold what the scripts set. A Toggle raises
// onValueChanged when isOn changes and its ToggleGroup keeps one toggle on, as in Unity;
// Button.onClick and InputField's events are invoked by the host's commands.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
        public int fontSize = 14;
        public bool resizeTextForBestFit;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] ToggleGroup m_Group;
        [SerializeField] bool m_IsOn;

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                if (m_Group != null)
                    m_Group.Unregister(this);
                m_Group = value;
                if (m_Group != null && isActiveAndEnabled)
                    m_Group.Register(this);
            }
        }

        /// <summary>Turning off the only toggle that is on in its group leaves it on.</summary>
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value)
                    return;
                m_IsOn = value;
                if (m_Group != null && m_Group.isActiveAndEnabled && isActiveAndEnabled)
                {
                    // This ToggleGroup has no allowSwitchOff. Unity skips this forcing when that
                    // option is set, so groups that allow every toggle off are not imitated.
                    if (m_IsOn || !m_Group.AnyTogglesOn())
                    {
                        m_IsOn = true;
                        m_Group.NotifyToggleOn(this);
                    }
                }
                onValueChanged.Invoke(m_IsOn);
            }
        }

        void OnEnable()
        {
            if (m_Group != null)
                m_Group.Register(this);
        }

        void OnDisable()
        {
            if (m_Group != null)
                m_Group.Unregister(this);
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        readonly List<Toggle> toggles = new List<Toggle>();

        internal void Register(Toggle toggle)
        {
            if (!toggles.Contains(toggle))
                toggles.Add(toggle);
        }

        internal void Unregister(Toggle toggle) { toggles.Remove(toggle); }

        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle other in toggles.ToList())
            {
                if (other != toggle)
                    other.isOn = false;
            }
        }

        public bool AnyTogglesOn() { return toggles.Any(t => t.isOn); }

        public IEnumerable<Toggle> ActiveToggles() { return toggles.Where(t => t.isOn); }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }
        public class SubmitEvent : UnityEvent<string> { }

        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();
        [SerializeField] string m_Text = string.Empty;

        /// <summary>A changed text raises onValueChanged.</summary>
        public string text
        {
            get { return m_Text; }
            set
            {
                // No character limit or content-type check is applied here. Unity's InputField can
                // shorten or filter the text when it is set.
                value = value ?? string.Empty;
                if (m_Text == value)
                    return;
                m_Text = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class LayoutElement : UIBehaviour
    {
        public float preferredWidth = -1, preferredHeight = -1;
    }
}
