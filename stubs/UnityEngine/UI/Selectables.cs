// Stand-in for Unity's UnityEngine.UI controls: each holds its value and raises its UnityEvent when the value changes.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
    public class Selectable : UIBehaviour {
        public bool interactable = true;
        public virtual void Select() {
            if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject);
        }
    }

    public class Button : Selectable {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool m_IsOn = true;
        public bool isOn {
            get => m_IsOn;
            set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
        }
    }

    // Value stays within minValue..maxValue; moving a bound moves the value with it.
    public class Slider : Selectable {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        [SerializeField] float m_MinValue = 0f, m_MaxValue = 1f, m_Value;
        public float minValue { get => m_MinValue; set { m_MinValue = value; Set(m_Value); } }
        public float maxValue { get => m_MaxValue; set { m_MaxValue = value; Set(m_Value); } }
        public float value { get => m_Value; set => Set(value); }
        void Set(float v) {
            v = Mathf.Clamp(v, m_MinValue, m_MaxValue);
            if (m_Value == v) return;
            m_Value = v;
            onValueChanged.Invoke(v);
        }
    }

    public class Dropdown : Selectable {
        [Serializable]
        public class OptionData {
            public string text;
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
        }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }
        public DropdownEvent onValueChanged = new DropdownEvent();
        public List<OptionData> options = new List<OptionData>();
        public Text captionText;
        [SerializeField] int m_Value;

        // As in Unity: ignored while there are no options, clamped to the last option otherwise.
        public int value {
            get => m_Value;
            set {
                if (value == m_Value || options.Count == 0) return;
                m_Value = Mathf.Clamp(value, 0, options.Count - 1);
                RefreshShownValue();
                onValueChanged.Invoke(m_Value);
            }
        }
        public void ClearOptions() { options.Clear(); m_Value = 0; RefreshShownValue(); }
        public void RefreshShownValue() {
            // Past the last option this shows an empty caption and a null option text shows as
            // null; Unity's clamps the index to the last option and shows a null text as empty.
            if (captionText != null) captionText.text = m_Value < options.Count ? options[m_Value].text : "";
        }
    }

    public class InputField : Selectable {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();
        public ContentType contentType;
        [SerializeField] string m_Text = "";
        public string text {
            get => m_Text;
            // Only null becomes empty here; Unity's setter also drops newlines on single-line
            // fields and filters characters by contentType, which this stub stores without
            // applying.
            set { value ??= ""; if (m_Text == value) return; m_Text = value; onValueChanged.Invoke(value); }
        }
    }

    public class ScrollRect : UIBehaviour { }
}
