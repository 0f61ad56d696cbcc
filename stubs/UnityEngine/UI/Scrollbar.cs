// Stand-in for UnityEngine.UI.Scrollbar: value and size in [0, 1] (stepped by numberOfSteps), onValueChanged on change.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unlike Unity's Scrollbar, there is no OnMove override, so arrow keys only navigate and never
    /// step the value.
    /// </summary>
    public class Scrollbar : Selectable
    {
        [Serializable]
        public class ScrollEvent : UnityEvent<float>
        {
        }

        [Range(0f, 1f)]
        [SerializeField]
        private float m_Value;

        [Range(0f, 1f)]
        [SerializeField]
        private float m_Size = 0.2f;

        [Range(0, 11)]
        [SerializeField]
        private int m_NumberOfSteps = 0;

        [SerializeField]
        private ScrollEvent m_OnValueChanged = new ScrollEvent();

        public float value
        {
            get
            {
                float val = m_Value;
                if (m_NumberOfSteps > 1)
                {
                    val = Mathf.Round(val * (m_NumberOfSteps - 1)) / (m_NumberOfSteps - 1);
                }
                return val;
            }
            set { Set(value, true); }
        }

        public float size
        {
            get { return m_Size; }
            set { m_Size = Mathf.Clamp01(value); }
        }

        private void Set(float input, bool sendCallback)
        {
            float currentValue = value;
            m_Value = Mathf.Clamp01(input);
            if (currentValue == value)
            {
                return;
            }
            if (sendCallback)
            {
                m_OnValueChanged.Invoke(value);
            }
        }
    }
}
