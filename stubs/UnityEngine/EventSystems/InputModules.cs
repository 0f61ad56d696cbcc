// Stand-in for UnityEngine.EventSystems input modules (BaseInputModule, PointerInputModule, StandaloneInputModule): submit, cancel and move from Input.
namespace UnityEngine.EventSystems
{
    [RequireComponent(typeof(EventSystem))]
    public abstract class BaseInputModule : UIBehaviour
    {
        private BaseEventData m_BaseEventData;
        private AxisEventData m_AxisEventData;

        protected EventSystem eventSystem
        {
            get { return GetComponent<EventSystem>(); }
        }

        public abstract void Process();

        public virtual bool IsModuleSupported()
        {
            return true;
        }

        public virtual bool ShouldActivateModule()
        {
            return isActiveAndEnabled;
        }

        public virtual void ActivateModule()
        {
        }

        public virtual void DeactivateModule()
        {
        }

        protected virtual BaseEventData GetBaseEventData()
        {
            if (m_BaseEventData == null)
            {
                m_BaseEventData = new BaseEventData(eventSystem);
            }
            m_BaseEventData.Reset();
            return m_BaseEventData;
        }

        protected virtual AxisEventData GetAxisEventData(float x, float y, float moveDeadZone)
        {
            if (m_AxisEventData == null)
            {
                m_AxisEventData = new AxisEventData(eventSystem);
            }
            m_AxisEventData.Reset();
            m_AxisEventData.moveVector = new Vector2(x, y);
            m_AxisEventData.moveDir = DetermineMoveDirection(x, y, moveDeadZone);
            return m_AxisEventData;
        }

        protected static MoveDirection DetermineMoveDirection(float x, float y, float deadZone)
        {
            if (new Vector2(x, y).sqrMagnitude < deadZone * deadZone)
            {
                return MoveDirection.None;
            }
            if (Mathf.Abs(x) > Mathf.Abs(y))
            {
                return x > 0 ? MoveDirection.Right : MoveDirection.Left;
            }
            return y > 0 ? MoveDirection.Up : MoveDirection.Down;
        }
    }

    public abstract class PointerInputModule : BaseInputModule
    {
    }

    [AddComponentMenu("Event/Standalone Input Module")]
    public class StandaloneInputModule : PointerInputModule
    {
        [SerializeField]
        private string m_HorizontalAxis = "Horizontal";

        [SerializeField]
        private string m_VerticalAxis = "Vertical";

        [SerializeField]
        private string m_SubmitButton = "Submit";

        [SerializeField]
        private string m_CancelButton = "Cancel";

        [SerializeField]
        private float m_InputActionsPerSecond = 10f;

        [SerializeField]
        private float m_RepeatDelay = 0.5f;

        private int m_ConsecutiveMoveCount;
        private Vector2 m_LastMoveVector;
        private float m_PrevActionTime;

        public string horizontalAxis
        {
            get { return m_HorizontalAxis; }
            set { m_HorizontalAxis = value; }
        }

        public string verticalAxis
        {
            get { return m_VerticalAxis; }
            set { m_VerticalAxis = value; }
        }

        public string submitButton
        {
            get { return m_SubmitButton; }
            set { m_SubmitButton = value; }
        }

        public string cancelButton
        {
            get { return m_CancelButton; }
            set { m_CancelButton = value; }
        }

        /// <summary>
        /// Unity's StandaloneInputModule also requires input this frame (submit, cancel, move,
        /// mouse or touch) or forceModuleActive before it activates; this override skips those
        /// checks.
        /// </summary>
        public override bool ShouldActivateModule()
        {
            // The stand-in's only input is the host's keyboard/pad feed, so a live module is always usable.
            return base.ShouldActivateModule();
        }

        public override void ActivateModule()
        {
            base.ActivateModule();
            EventSystem es = eventSystem;
            if (es == null)
            {
                return;
            }
            GameObject toSelect = es.currentSelectedGameObject;
            if (toSelect == null)
            {
                toSelect = es.firstSelectedGameObject;
            }
            es.SetSelectedGameObject(toSelect, GetBaseEventData());
        }

        /// <summary>
        /// Unity's StandaloneInputModule also clears the selection on deactivation; this stub keeps
        /// the selected object.
        /// </summary>
        public override void DeactivateModule()
        {
            base.DeactivateModule();
        }

        /// <summary>
        /// Unlike Unity's, this sends no update event, handles no mouse or touch, and tries submit
        /// before move; Unity tries move first and submits only if the move went unused.
        /// </summary>
        public override void Process()
        {
            EventSystem es = eventSystem;
            if (es == null || !es.sendNavigationEvents)
            {
                return;
            }
            bool usedEvent = SendSubmitEventToSelectedObject();
            if (!usedEvent)
            {
                SendMoveEventToSelectedObject();
            }
        }

        // Submit/cancel pressed this frame go to the selected object's ISubmitHandler/ICancelHandler (Button presses).
        protected bool SendSubmitEventToSelectedObject()
        {
            EventSystem es = eventSystem;
            if (es.currentSelectedGameObject == null)
            {
                return false;
            }
            BaseEventData data = GetBaseEventData();
            // Empty names are skipped and undefined ones read as not pressed; Unity's
            // Input.GetButtonDown throws ArgumentException for an undefined button.
            if (!string.IsNullOrEmpty(m_SubmitButton) && ButtonDown(m_SubmitButton))
            {
                ExecuteEvents.Execute(es.currentSelectedGameObject, data, ExecuteEvents.submitHandler);
            }
            if (!string.IsNullOrEmpty(m_CancelButton) && es.currentSelectedGameObject != null && ButtonDown(m_CancelButton))
            {
                ExecuteEvents.Execute(es.currentSelectedGameObject, data, ExecuteEvents.cancelHandler);
            }
            return data.used;
        }

        // An axis or button the input setup does not define counts as not pressed.
        private static bool ButtonDown(string name)
        {
            try
            {
                return Input.GetButtonDown(name);
            }
            catch (System.ArgumentException)
            {
                return false;
            }
        }

        private static float AxisRaw(string name)
        {
            try
            {
                return Input.GetAxisRaw(name);
            }
            catch (System.ArgumentException)
            {
                return 0f;
            }
        }

        private Vector2 GetRawMoveVector()
        {
            Vector2 move = Vector2.zero;
            if (!string.IsNullOrEmpty(m_HorizontalAxis))
            {
                move.x = AxisRaw(m_HorizontalAxis);
            }
            if (!string.IsNullOrEmpty(m_VerticalAxis))
            {
                move.y = AxisRaw(m_VerticalAxis);
            }
            // Snapping here happens every frame, so a raw 0.3 becomes 1 and clears the 0.6 dead
            // zone; Unity snaps only on the frame the axis button goes down, leaving 0.3 below it.
            if (move.x < 0f)
            {
                move.x = -1f;
            }
            else if (move.x > 0f)
            {
                move.x = 1f;
            }
            if (move.y < 0f)
            {
                move.y = -1f;
            }
            else if (move.y > 0f)
            {
                move.y = 1f;
            }
            return move;
        }

        // Unity's repeat rule: a move on a new direction at once, then after repeatDelay, then inputActionsPerSecond.
        protected bool SendMoveEventToSelectedObject()
        {
            float time = Time.unscaledTime;
            Vector2 movement = GetRawMoveVector();
            if (Mathf.Approximately(movement.x, 0f) && Mathf.Approximately(movement.y, 0f))
            {
                m_ConsecutiveMoveCount = 0;
                m_LastMoveVector = Vector2.zero;
                return false;
            }
            bool similarDir = Vector2.Dot(movement, m_LastMoveVector) > 0;
            if (similarDir && m_ConsecutiveMoveCount == 1)
            {
                if (time <= m_PrevActionTime + m_RepeatDelay)
                {
                    return false;
                }
            }
            else if (similarDir && m_ConsecutiveMoveCount > 1)
            {
                if (time <= m_PrevActionTime + 1f / m_InputActionsPerSecond)
                {
                    return false;
                }
            }
            else
            {
                m_ConsecutiveMoveCount = 0;
            }
            AxisEventData axisEventData = GetAxisEventData(movement.x, movement.y, 0.6f);
            if (axisEventData.moveDir != MoveDirection.None)
            {
                ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, axisEventData, ExecuteEvents.moveHandler);
                if (!similarDir)
                {
                    m_ConsecutiveMoveCount = 0;
                }
                m_ConsecutiveMoveCount++;
                m_PrevActionTime = time;
                m_LastMoveVector = movement;
            }
            else
            {
                m_ConsecutiveMoveCount = 0;
            }
            return axisEventData.used;
        }
    }
}
