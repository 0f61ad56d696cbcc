// Stand-in for the Unity engine's AnimationCurve (UnityEngine): keyframes evaluated with cubic Hermite segments (weighted keys as Bezier), wrap modes outside the keys; written from the callers in src/.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public class AnimationCurve : IEquatable<AnimationCurve>
    {
        private List<Keyframe> m_Keys = new List<Keyframe>();
        /// <summary>
        /// No property here sets the wrap modes, so Evaluate always clamps outside the keys;
        /// Unity's preWrapMode and postWrapMode can be set to Loop or PingPong.
        /// </summary>
        private WrapMode m_PreWrapMode = WrapMode.ClampForever;
        private WrapMode m_PostWrapMode = WrapMode.ClampForever;

        public AnimationCurve()
        {
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public Keyframe[] keys
        {
            get { return m_Keys.ToArray(); }
            set
            {
                m_Keys = new List<Keyframe>(value ?? new Keyframe[0]);
                SortKeys();
            }
        }

        public int length { get { return m_Keys.Count; } }

        public Keyframe this[int index] { get { return m_Keys[index]; } }

        private void SortKeys()
        {
            // Stable sort by time.
            List<Keyframe> sorted = new List<Keyframe>(m_Keys.Count);
            foreach (Keyframe k in m_Keys)
            {
                int i = sorted.Count;
                while (i > 0 && sorted[i - 1].time > k.time)
                {
                    i--;
                }
                sorted.Insert(i, k);
            }
            m_Keys = sorted;
        }

        public static AnimationCurve Constant(float timeStart, float timeEnd, float value)
        {
            return Linear(timeStart, value, timeEnd, value);
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd)
            {
                return new AnimationCurve(new Keyframe(timeStart, valueStart));
            }
            float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(
                new Keyframe(timeStart, valueStart, 0f, tangent),
                new Keyframe(timeEnd, valueEnd, tangent, 0f));
        }

        public float Evaluate(float time)
        {
            int count = m_Keys.Count;
            if (count == 0)
            {
                return 0f;
            }
            if (count == 1)
            {
                return m_Keys[0].value;
            }
            float start = m_Keys[0].time;
            float end = m_Keys[count - 1].time;
            float span = end - start;
            if (time < start)
            {
                time = Wrap(time, start, end, span, m_PreWrapMode);
            }
            else if (time > end)
            {
                time = Wrap(time, start, end, span, m_PostWrapMode);
            }
            if (time <= start)
            {
                return m_Keys[0].value;
            }
            if (time >= end)
            {
                return m_Keys[count - 1].value;
            }
            int lo = 0;
            int hi = count - 1;
            while (hi - lo > 1)
            {
                int mid = (lo + hi) / 2;
                if (m_Keys[mid].time <= time)
                {
                    lo = mid;
                }
                else
                {
                    hi = mid;
                }
            }
            return EvaluateSegment(m_Keys[lo], m_Keys[hi], time);
        }

        private static float Wrap(float time, float start, float end, float span, WrapMode mode)
        {
            if (span <= 0f)
            {
                return start;
            }
            switch (mode)
            {
                case WrapMode.Loop:
                    return start + Mathf.Repeat(time - start, span);
                case WrapMode.PingPong:
                    return start + Mathf.PingPong(time - start, span);
                default:
                    return Mathf.Clamp(time, start, end);
            }
        }

        private static float EvaluateSegment(Keyframe k0, Keyframe k1, float time)
        {
            float dt = k1.time - k0.time;
            if (dt <= 0f)
            {
                return k0.value;
            }
            float m0 = k0.outTangent;
            float m1 = k1.inTangent;
            if (float.IsInfinity(m0) || float.IsInfinity(m1) || float.IsNaN(m0) || float.IsNaN(m1))
            {
                // A constant (stepped) tangent holds the first key's value up to the next key.
                return k0.value;
            }
            bool outWeighted = (k0.weightedMode & WeightedMode.Out) != 0;
            bool inWeighted = (k1.weightedMode & WeightedMode.In) != 0;
            if (outWeighted || inWeighted)
            {
                float w0 = outWeighted ? k0.outWeight : 1f / 3f;
                float w1 = inWeighted ? k1.inWeight : 1f / 3f;
                return EvaluateBezier(k0, k1, m0, m1, w0, w1, time);
            }
            float t = (time - k0.time) / dt;
            float t2 = t * t;
            float t3 = t2 * t;
            float h00 = 2f * t3 - 3f * t2 + 1f;
            float h10 = t3 - 2f * t2 + t;
            float h01 = -2f * t3 + 3f * t2;
            float h11 = t3 - t2;
            return h00 * k0.value + h10 * dt * m0 + h01 * k1.value + h11 * dt * m1;
        }

        // Weighted keys: a cubic Bezier in (time, value) whose inner control points sit weight * dt along the tangents.
        private static float EvaluateBezier(Keyframe k0, Keyframe k1, float m0, float m1, float w0, float w1, float time)
        {
            double dt = k1.time - k0.time;
            double x0 = 0.0, x1 = w0, x2 = 1.0 - w1, x3 = 1.0;
            double y0 = k0.value;
            double y1 = k0.value + w0 * dt * m0;
            double y2 = k1.value - w1 * dt * m1;
            double y3 = k1.value;
            double target = (time - k0.time) / dt;
            double lo = 0.0, hi = 1.0, s = target;
            for (int i = 0; i < 48; i++)
            {
                double x = Bezier(x0, x1, x2, x3, s);
                if (Math.Abs(x - target) < 1e-7)
                {
                    break;
                }
                if (x < target)
                {
                    lo = s;
                }
                else
                {
                    hi = s;
                }
                s = (lo + hi) * 0.5;
            }
            return (float)Bezier(y0, y1, y2, y3, s);
        }

        private static double Bezier(double p0, double p1, double p2, double p3, double s)
        {
            double u = 1.0 - s;
            return u * u * u * p0 + 3.0 * u * u * s * p1 + 3.0 * u * s * s * p2 + s * s * s * p3;
        }

        public bool Equals(AnimationCurve other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            if (m_PreWrapMode != other.m_PreWrapMode || m_PostWrapMode != other.m_PostWrapMode || m_Keys.Count != other.m_Keys.Count)
            {
                return false;
            }
            for (int i = 0; i < m_Keys.Count; i++)
            {
                if (!m_Keys[i].Equals(other.m_Keys[i]))
                {
                    return false;
                }
            }
            return true;
        }

        public override bool Equals(object o)
        {
            return Equals(o as AnimationCurve);
        }

        public override int GetHashCode()
        {
            return m_Keys.Count.GetHashCode() ^ m_PreWrapMode.GetHashCode() ^ (m_PostWrapMode.GetHashCode() << 3);
        }
    }
}
