// Stand-in for the Unity engine's Collision and ContactPoint (UnityEngine): what OnCollisionEnter/Stay/Exit receive from the stand-in's fixed step.
namespace UnityEngine
{
    public struct ContactPoint
    {
        internal Vector3 m_Point;
        internal Vector3 m_Normal;
        internal Collider m_ThisCollider;
        internal Collider m_OtherCollider;

        public Vector3 normal
        {
            get { return m_Normal; }
        }
    }

    public class Collision
    {
        internal Collider m_Collider;
        internal Vector3 m_RelativeVelocity;
        internal ContactPoint[] m_Contacts = new ContactPoint[0];

        public GameObject gameObject
        {
            get { return (object)m_Collider == null ? null : m_Collider.gameObject; }
        }

        public ContactPoint[] contacts
        {
            get { return (ContactPoint[])m_Contacts.Clone(); }
        }
    }
}
