// Stand-in for UnityEngine.UI.Slider: value clamped to [minValue, maxValue] (rounded with wholeNumbers), onValueChanged on change.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unlike Unity's Slider, there are no fill or handle rects, no normalizedValue and no
    /// dragging; only code and arrow keys change the value.
    /// </summary>
    public class Slider : Selectable
    {
        public enum Direction
        {
            LeftToRight,
            RightToLeft,
            BottomToTop,
            TopToBottom
        }

        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField]
        private Direction m_Direction = Direction.LeftToRight;

        [SerializeField]
        private float m_MinValue = 0;

        [SerializeField]
        private float m_MaxValue = 1;

        [SerializeField]
        private bool m_WholeNumbers = false;

        [SerializeField]
        protected float m_Value;

        [SerializeField]
        private SliderEvent m_OnValueChanged = new SliderEvent();

        public float minValue
        {
            get { return m_MinValue; }
            set
            {
                if (m_MinValue != value)
                {
                    m_MinValue = value;
                    Set(m_Value);
                }
            }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set
            {
                if (m_MaxValue != value)
                {
                    m_MaxValue = value;
                    Set(m_Value);
                }
            }
        }

        public bool wholeNumbers
        {
            get { return m_WholeNumbers; }
            set
            {
                if (m_WholeNumbers != value)
                {
                    m_WholeNumbers = value;
                    Set(m_Value);
                }
            }
        }

        public virtual float value
        {
            get { return wholeNumbers ? Mathf.Round(m_Value) : m_Value; }
            set { Set(value); }
        }

        private float stepSize
        {
            get { return wholeNumbers ? 1 : (maxValue - minValue) * 0.1f; }
        }

        private float ClampValue(float input)
        {
            float newValue = Mathf.Clamp(input, minValue, maxValue);
            if (wholeNumbers)
            {
                newValue = Mathf.Round(newValue);
            }
            return newValue;
        }

        private void Set(float input)
        {
            Set(input, true);
        }

        protected virtual void Set(float input, bool sendCallback)
        {
            float newValue = ClampValue(input);
            if (m_Value == newValue)
            {
                return;
            }
            m_Value = newValue;
            if (sendCallback)
            {
                m_OnValueChanged.Invoke(newValue);
            }
        }

        private bool IsHorizontal
        {
            get { return m_Direction == Direction.LeftToRight || m_Direction == Direction.RightToLeft; }
        }

        private bool IsReverse
        {
            get { return m_Direction == Direction.RightToLeft || m_Direction == Direction.TopToBottom; }
        }

        // Left/right (or up/down) on a selected slider steps its value, as in Unity; other directions navigate.
        public override void OnMove(AxisEventData eventData)
        {
            if (!IsActive() || !IsInteractable())
            {
                base.OnMove(eventData);
                return;
            }
            switch (eventData.moveDir)
            {
                case MoveDirection.Left:
                    if (IsHorizontal && FindSelectableOnLeft() == null)
                    {
                        Set(IsReverse ? value + stepSize : value - stepSize);
                    }
                    else
                    {
                        base.OnMove(eventData);
                    }
                    break;
                case MoveDirection.Right:
                    if (IsHorizontal && FindSelectableOnRight() == null)
                    {
                        Set(IsReverse ? value - stepSize : value + stepSize);
                    }
                    else
                    {
                        base.OnMove(eventData);
                    }
                    break;
                case MoveDirection.Up:
                    if (!IsHorizontal && FindSelectableOnUp() == null)
                    {
                        Set(IsReverse ? value - stepSize : value + stepSize);
                    }
                    else
                    {
                        base.OnMove(eventData);
                    }
                    break;
                case MoveDirection.Down:
                    if (!IsHorizontal && FindSelectableOnDown() == null)
                    {
                        Set(IsReverse ? value + stepSize : value - stepSize);
                    }
                    else
                    {
                        base.OnMove(eventData);
                    }
                    break;
            }
        }

        public override Selectable FindSelectableOnLeft()
        {
            if (navigation.mode == Navigation.Mode.Automatic && IsHorizontal)
            {
                return null;
            }
            return base.FindSelectableOnLeft();
        }

        public override Selectable FindSelectableOnRight()
        {
            if (navigation.mode == Navigation.Mode.Automatic && IsHorizontal)
            {
                return null;
            }
            return base.FindSelectableOnRight();
        }

        public override Selectable FindSelectableOnUp()
        {
            if (navigation.mode == Navigation.Mode.Automatic && !IsHorizontal)
            {
                return null;
            }
            return base.FindSelectableOnUp();
        }

        public override Selectable FindSelectableOnDown()
        {
            if (navigation.mode == Navigation.Mode.Automatic && !IsHorizontal)
            {
                return null;
            }
            return base.FindSelectableOnDown();
        }
    }
}
