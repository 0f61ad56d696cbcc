// Stand-in for the Unity engine's Plane (UnityEngine): normal and distance with dot(normal, p) + distance = 0; written from the callers in src/.
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Plane
    {
        private Vector3 m_Normal;
        private float m_Distance;

        public Plane(Vector3 inNormal, Vector3 inPoint)
        {
            m_Normal = Vector3.Normalize(inNormal);
            m_Distance = -Vector3.Dot(m_Normal, inPoint);
        }

        public Vector3 normal
        {
            get { return m_Normal; }
            set { m_Normal = value; }
        }

        public float distance
        {
            get { return m_Distance; }
            set { m_Distance = value; }
        }

        public override string ToString()
        {
            return "(normal:" + m_Normal.ToString() + ", distance:" + m_Distance.ToString("F1", CultureInfo.InvariantCulture) + ")";
        }
    }
}
