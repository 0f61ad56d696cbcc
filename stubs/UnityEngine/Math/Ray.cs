// Stand-in for the Unity engine's Ray (UnityEngine): an origin and a normalized direction; written from the callers in src/.
using System;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// Unity's Ray also has GetPoint(distance); this stub has no such method.
    /// </summary>
    [Serializable]
    public struct Ray
    {
        private Vector3 m_Origin;
        private Vector3 m_Direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            m_Origin = origin;
            m_Direction = direction.normalized;
        }

        public Vector3 origin
        {
            get { return m_Origin; }
            set { m_Origin = value; }
        }

        public Vector3 direction
        {
            get { return m_Direction; }
            set { m_Direction = value.normalized; }
        }

        public override string ToString()
        {
            return "Origin: " + m_Origin.ToString() + ", Dir: " + m_Direction.ToString();
        }

        public string ToString(string format)
        {
            return "Origin: " + m_Origin.ToString(format) + ", Dir: " + m_Direction.ToString(format);
        }
    }
}
