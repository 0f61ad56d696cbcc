// Stand-in for the Unity engine's Collision and ContactPoint (UnityEngine): what OnCollisionEnter/Stay/Exit receive from the stand-in's fixed step.
namespace UnityEngine
{
    public struct ContactPoint
    {
        internal Vector3 m_Point;
        internal Vector3 m_Normal;
        internal Collider m_ThisCollider;
        internal Collider m_OtherCollider;
        internal float m_Separation;

        public Vector3 point
        {
            get { return m_Point; }
        }

        public Vector3 normal
        {
            get { return m_Normal; }
        }

        public Collider thisCollider
        {
            get { return m_ThisCollider; }
        }

        public Collider otherCollider
        {
            get { return m_OtherCollider; }
        }

        public float separation
        {
            get { return m_Separation; }
        }
    }

    public class Collision
    {
        internal Collider m_Collider;
        internal Vector3 m_RelativeVelocity;
        internal ContactPoint[] m_Contacts = new ContactPoint[0];
        internal Vector3 m_Impulse;

        public Collider collider
        {
            get { return m_Collider; }
        }

        public GameObject gameObject
        {
            get { return (object)m_Collider == null ? null : m_Collider.gameObject; }
        }

        public Transform transform
        {
            get
            {
                Rigidbody body = rigidbody;
                if (body != null)
                {
                    return body.transform;
                }
                return (object)m_Collider == null ? null : m_Collider.transform;
            }
        }

        public Rigidbody rigidbody
        {
            get { return (object)m_Collider == null ? null : m_Collider.attachedRigidbody; }
        }

        public Vector3 relativeVelocity
        {
            get { return m_RelativeVelocity; }
        }

        public Vector3 impulse
        {
            get { return m_Impulse; }
        }

        public ContactPoint[] contacts
        {
            get { return (ContactPoint[])m_Contacts.Clone(); }
        }

        public int contactCount
        {
            get { return m_Contacts.Length; }
        }

        public ContactPoint GetContact(int index)
        {
            return m_Contacts[index];
        }

        public int GetContacts(ContactPoint[] contacts)
        {
            int n = System.Math.Min(contacts.Length, m_Contacts.Length);
            for (int i = 0; i < n; i++)
            {
                contacts[i] = m_Contacts[i];
            }
            return n;
        }
    }
}
