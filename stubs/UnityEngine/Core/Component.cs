// Stand-in for the Unity engine's Component (UnityEngine): the link to its GameObject and the GetComponent family.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;
        // Engine bookkeeping: Awake sent, currently live (OnEnable sent), Start sent.
        internal bool m_Awoken;
        internal bool m_Live;
        internal bool m_Started;

        public Component()
        {
            m_GameObject = EngineHost.s_ConstructingOwner;
        }

        public GameObject gameObject
        {
            get { return m_GameObject; }
        }

        public Transform transform
        {
            get { return (object)m_GameObject == null ? null : m_GameObject.transform; }
        }

        public string tag
        {
            get { return m_GameObject.tag; }
            set { m_GameObject.tag = value; }
        }

        internal override string EngineGetName()
        {
            return (object)m_GameObject == null ? base.EngineGetName() : m_GameObject.name;
        }

        internal override void EngineSetName(string value)
        {
            if ((object)m_GameObject == null)
            {
                base.EngineSetName(value);
            }
            else
            {
                m_GameObject.name = value;
            }
        }

        public bool CompareTag(string tag)
        {
            return m_GameObject.CompareTag(tag);
        }

        public T GetComponent<T>()
        {
            return m_GameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return m_GameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return m_GameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return m_GameObject.GetComponentsInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return m_GameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public Component[] GetComponentsInChildren(Type type)
        {
            return m_GameObject.GetComponentsInChildren(type);
        }

        public T GetComponentInParent<T>()
        {
            return m_GameObject.GetComponentInParent<T>();
        }

        // ---- Engine hooks for stand-ins ----

        // Called when the component becomes live (object active in hierarchy and, for Behaviours, enabled).
        internal virtual void OnEngineEnabled()
        {
        }

        // Called when the component stops being live (disabled, object deactivated, or destroyed).
        internal virtual void OnEngineDisabled()
        {
        }

        // Whether the component counts itself as enabled. Behaviour answers its `enabled`; stand-ins with their own
        // enabled flag (Collider, Renderer) may override and call EngineRefreshLive() when it changes.
        internal virtual bool EngineSelfEnabled
        {
            get { return true; }
        }

        internal void EngineRefreshLive()
        {
            EngineHost.RefreshComponent(this);
        }
    }
}
