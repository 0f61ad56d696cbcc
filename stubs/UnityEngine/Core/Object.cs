// Stand-in for the Unity engine's Object (UnityEngine): identity, name, Unity's null semantics, Instantiate, Destroy, Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Each object takes the next value of a static counter as both its instance ID and its hash.
    /// Equality, == and the bool conversion treat a destroyed object as null, so two destroyed
    /// objects compare equal. Instantiate passes to ObjectCloner and Destroy to EngineHost's
    /// schedule. Destroy and DontDestroyOnLoad return early for a dead object, while
    /// DestroyImmediate passes it straight on. The Find methods return objects from EngineHost in
    /// the order it yields them.
    /// </summary>
    public class Object
    {
        static int s_NextInstanceId;

        internal int m_InstanceId;
        internal bool m_Destroyed;
        string m_Name = "";

        public Object()
        {
            m_InstanceId = ++s_NextInstanceId;
        }

        public HideFlags hideFlags { get; set; }

        // A field-by-field copy with its own identity (Instantiate of assets such as materials).
        internal Object EngineMemberwiseClone()
        {
            Object copy = (Object)MemberwiseClone();
            copy.m_InstanceId = ++s_NextInstanceId;
            copy.m_Destroyed = false;
            return copy;
        }

        public string name
        {
            get { return EngineGetName(); }
            set { EngineSetName(value); }
        }

        internal virtual string EngineGetName()
        {
            return m_Name;
        }

        internal virtual void EngineSetName(string value)
        {
            m_Name = value ?? "";
        }

        public int GetInstanceID()
        {
            return m_InstanceId;
        }

        public override int GetHashCode()
        {
            return m_InstanceId;
        }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (o == null && other != null && !(other is Object))
            {
                return false;
            }
            return CompareObjects(this, o);
        }

        public override string ToString()
        {
            if (m_Destroyed)
            {
                return "null";
            }
            return name + " (" + GetType().FullName + ")";
        }

        static bool IsAlive(Object o)
        {
            return (object)o != null && !o.m_Destroyed;
        }

        static bool CompareObjects(Object a, Object b)
        {
            bool aNull = !IsAlive(a);
            bool bNull = !IsAlive(b);
            if (aNull && bNull)
            {
                return true;
            }
            if (aNull || bNull)
            {
                return false;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator ==(Object x, Object y)
        {
            return CompareObjects(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !CompareObjects(x, y);
        }

        public static implicit operator bool(Object exists)
        {
            return IsAlive(exists);
        }

        // ---- Instantiate ----

        public static Object Instantiate(Object original)
        {
            return ObjectCloner.Instantiate(original, null, false, null, null);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)ObjectCloner.Instantiate(original, null, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)ObjectCloner.Instantiate(original, parent, false, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)ObjectCloner.Instantiate(original, null, true, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)ObjectCloner.Instantiate(original, parent, true, position, rotation);
        }

        // ---- Destroy ----

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (!IsAlive(obj))
            {
                return;
            }
            EngineHost.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            EngineHost.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            if (!IsAlive(target))
            {
                return;
            }
            GameObject go = target as GameObject;
            if ((object)go == null && target is Component)
            {
                go = ((Component)target).gameObject;
            }
            if ((object)go == null)
            {
                return;
            }
            Transform root = go.transform.root;
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            SceneManagement.SceneManager.MoveToDontDestroyOnLoad(root.gameObject);
        }

        // ---- Find ----

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T), false);
        }

        public static Object FindObjectOfType(Type type)
        {
            return FindObjectOfType(type, false);
        }

        public static Object FindObjectOfType(Type type, bool includeInactive)
        {
            foreach (Object o in EngineHost.FindObjects(type, includeInactive))
            {
                return o;
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>(false);
        }

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            List<T> list = new List<T>();
            foreach (Object o in EngineHost.FindObjects(typeof(T), includeInactive))
            {
                list.Add((T)o);
            }
            return list.ToArray();
        }
    }
}
