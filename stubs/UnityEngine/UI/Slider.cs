// Stand-in for Unity UI's Slider (UnityEngine.UI.Slider): value clamped to its range, onValueChanged on change.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        public SliderEvent onValueChanged = new SliderEvent();

        float m_Value;

        /// <summary>
        /// Changing the range leaves the current value unclamped here, unlike Unity, whose minValue
        /// and maxValue setters re-clamp it.
        /// </summary>
        public float minValue { get; set; } = 0f;
        public float maxValue { get; set; } = 1f;
        public bool wholeNumbers { get; set; }

        public virtual float value
        {
            get => m_Value;
            set
            {
                float newValue = Mathf.Clamp(value, minValue, maxValue);
                if (wholeNumbers) newValue = System.MathF.Round(newValue);
                if (m_Value == newValue) return;
                m_Value = newValue;
                onValueChanged.Invoke(newValue);
            }
        }
    }
}
