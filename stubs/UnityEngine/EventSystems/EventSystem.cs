// Stand-in for UnityEngine.EventSystems.EventSystem: the current selection and the per-frame input module processing.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        // Enabled event systems in the order they were enabled; the first one is current (as in Unity).
        private static readonly List<EventSystem> s_EventSystems = new List<EventSystem>();

        [SerializeField]
        private GameObject m_FirstSelected;

        [SerializeField]
        private bool m_sendNavigationEvents = true;

        private GameObject m_CurrentSelected;
        private BaseInputModule m_CurrentInputModule;
        private bool m_SelectionGuard;
        private BaseEventData m_DummyData;

        static EventSystem()
        {
            EngineHost.FrameTick += OnFrameTick;
            EngineHost.Resetting += () => s_EventSystems.Clear();
        }

        public static EventSystem current
        {
            get { return s_EventSystems.Count > 0 ? s_EventSystems[0] : null; }
            set
            {
                int index = s_EventSystems.IndexOf(value);
                // An event system that is not in the enabled list is ignored silently in this
                // stub, unlike Unity, which logs an error for it.
                if (index >= 0)
                {
                    s_EventSystems.RemoveAt(index);
                    s_EventSystems.Insert(0, value);
                }
            }
        }

        public bool sendNavigationEvents
        {
            get { return m_sendNavigationEvents; }
            set { m_sendNavigationEvents = value; }
        }

        public GameObject firstSelectedGameObject
        {
            get { return m_FirstSelected; }
            set { m_FirstSelected = value; }
        }

        public GameObject currentSelectedGameObject
        {
            get { return m_CurrentSelected; }
        }

        private BaseEventData baseEventDataCache
        {
            get
            {
                if (m_DummyData == null)
                {
                    m_DummyData = new BaseEventData(this);
                }
                return m_DummyData;
            }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, baseEventDataCache);
        }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_SelectionGuard)
            {
                Debug.LogError("Attempting to select " + selected + "while already selecting an object.");
                return;
            }
            m_SelectionGuard = true;
            try
            {
                if (selected == m_CurrentSelected)
                {
                    return;
                }
                ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
                m_CurrentSelected = selected;
                ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
            }
            finally
            {
                m_SelectionGuard = false;
            }
        }

        internal override void OnEngineEnabled()
        {
            base.OnEngineEnabled();
            if (!s_EventSystems.Contains(this))
            {
                s_EventSystems.Add(this);
            }
        }

        internal override void OnEngineDisabled()
        {
            if (m_CurrentInputModule != null)
            {
                m_CurrentInputModule.DeactivateModule();
                m_CurrentInputModule = null;
            }
            s_EventSystems.Remove(this);
            base.OnEngineDisabled();
        }

        // Unity's EventSystem.Update: only the current event system ticks; it picks its first live input module
        // that says it should be active, activates it once, and lets it process the frame's input.
        private void Tick()
        {
            BaseInputModule chosen = null;
            // Modules get no UpdateModule call here, while Unity calls UpdateModule on every input
            // module each frame before choosing one.
            foreach (BaseInputModule module in GetComponents<BaseInputModule>())
            {
                if (module != null && module.IsActive() && module.IsModuleSupported() && module.ShouldActivateModule())
                {
                    chosen = module;
                    break;
                }
            }
            // When no module wants to activate, the current one is deactivated and nothing
            // processes; Unity instead falls back to the first supported module. A newly activated
            // module also processes in the same frame here, whereas Unity skips Process on the
            // frame it switches modules.
            if (chosen != m_CurrentInputModule)
            {
                if (m_CurrentInputModule != null)
                {
                    m_CurrentInputModule.DeactivateModule();
                }
                m_CurrentInputModule = chosen;
                if (chosen != null)
                {
                    chosen.ActivateModule();
                }
            }
            if (m_CurrentInputModule != null)
            {
                m_CurrentInputModule.Process();
            }
        }

        private static void OnFrameTick(float deltaTime)
        {
            s_EventSystems.RemoveAll(es => es == null);
            EventSystem es0 = current;
            if (es0 != null && es0.isActiveAndEnabled)
            {
                es0.Tick();
            }
        }

        public override string ToString()
        {
            return "<b>Selected:</b>" + currentSelectedGameObject;
        }
    }
}
