// Stand-in for Unity's UI controls and events (UnityEngine.UI.Button, Toggle, Slider, InputField;
// UnityEngine.Events.UnityAction and UnityEvent): they hold their values and call their listeners
// when a value changes or the event is invoked; nothing is drawn or touched.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// Only listeners added in code are kept; Unity's UnityEvent also calls persistent listeners
    /// set up in the Inspector.
    /// </summary>
    public class UnityEvent
    {
        private readonly List<UnityAction> m_Listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => m_Listeners.Add(call);
        public void RemoveListener(UnityAction call) => m_Listeners.Remove(call);
        public void RemoveAllListeners() => m_Listeners.Clear();
        public void Invoke() => System.Array.ForEach(m_Listeners.ToArray(), l => l());
    }

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> m_Listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => m_Listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => m_Listeners.Remove(call);
        public void RemoveAllListeners() => m_Listeners.Clear();
        public void Invoke(T0 arg0) => System.Array.ForEach(m_Listeners.ToArray(), l => l(arg0));

        /// Stand-in only: sets a control's value and, when it changed, calls the listeners.
        internal void Set(ref T0 field, T0 value)
        {
            if (!EqualityComparer<T0>.Default.Equals(field, value))
            {
                field = value;
                Invoke(value);
            }
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public bool interactable { get; set; } = true;
        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }

    public class Toggle : Behaviour
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        private bool m_IsOn;

        public bool interactable { get; set; } = true;
        public ToggleEvent onValueChanged { get; } = new ToggleEvent();

        public bool isOn
        {
            get => m_IsOn;
            set => onValueChanged.Set(ref m_IsOn, value);
        }
    }

    public class Slider : Behaviour
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        private float m_Value;

        public bool interactable { get; set; } = true;
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;
        public SliderEvent onValueChanged { get; } = new SliderEvent();

        /// Kept within minValue and maxValue.
        public float value
        {
            get => m_Value;
            set => onValueChanged.Set(ref m_Value, Mathf.Clamp(value, minValue, maxValue));
        }
    }

    public class InputField : Behaviour
    {
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        public class OnChangeEvent : UnityEvent<string>
        {
        }

        public class SubmitEvent : UnityEvent<string>
        {
        }

        private string m_Text = string.Empty;

        public bool interactable { get; set; } = true;
        public OnChangeEvent onValueChanged { get; } = new OnChangeEvent();
        public SubmitEvent onEndEdit { get; } = new SubmitEvent();
        /// <summary>
        /// Only stored: nothing in this stub types characters, so the delegate is never called,
        /// while Unity calls it for each typed character.
        /// </summary>
        public OnValidateInput onValidateInput { get; set; }

        public string text
        {
            get => m_Text;
            set => onValueChanged.Set(ref m_Text, value ?? string.Empty);
        }
    }
}
