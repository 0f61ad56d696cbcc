// Stand-in for the Unity engine's Random (UnityEngine): a seedable xorshift128 generator with the engine's ranges (int max exclusive, float max inclusive); written from the callers in src/.
using System;

namespace UnityEngine
{
    public static class Random
    {
        /// <summary>
        /// Unity exposes this struct through the Random.state property so a sequence can be saved
        /// and restored; this stub has no such property, so a State can't be read or set here.
        /// </summary>
        [Serializable]
        public struct State
        {
            internal uint s0;
            internal uint s1;
            internal uint s2;
            internal uint s3;
        }

        private static readonly object s_Lock = new object();
        private static State s_State = Seeded((int)(DateTime.UtcNow.Ticks ^ Environment.ProcessId));

        private static State Seeded(int seed)
        {
            State st;
            st.s0 = (uint)seed;
            st.s1 = st.s0 * 1812433253u + 1u;
            st.s2 = st.s1 * 1812433253u + 1u;
            st.s3 = st.s2 * 1812433253u + 1u;
            return st;
        }

        public static void InitState(int seed)
        {
            lock (s_Lock)
            {
                s_State = Seeded(seed);
            }
        }

        private static uint NextUInt()
        {
            lock (s_Lock)
            {
                uint t = s_State.s0;
                t ^= t << 11;
                t ^= t >> 8;
                s_State.s0 = s_State.s1;
                s_State.s1 = s_State.s2;
                s_State.s2 = s_State.s3;
                s_State.s3 = s_State.s3 ^ (s_State.s3 >> 19) ^ t;
                return s_State.s3;
            }
        }

        // 0..1 inclusive of both ends.
        private static float NextFloat01()
        {
            return (NextUInt() & 0x7FFFFFu) / 8388607f;
        }

        public static float value { get { return NextFloat01(); } }

        public static float Range(float minInclusive, float maxInclusive)
        {
            float t = NextFloat01();
            return minInclusive + (maxInclusive - minInclusive) * t;
        }

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive)
            {
                return minInclusive;
            }
            if (minInclusive < maxExclusive)
            {
                uint span = (uint)((long)maxExclusive - minInclusive);
                return (int)(minInclusive + (long)(NextUInt() % span));
            }
            // Reversed bounds: a value in (maxExclusive, minInclusive].
            uint back = (uint)((long)minInclusive - maxExclusive);
            return (int)(minInclusive - (long)(NextUInt() % back));
        }

        /// <summary>
        /// Unlike Unity's Random, this stub has no insideUnitCircle, rotation or rotationUniform
        /// members.
        /// </summary>
        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Range(-1f, 1f);
                float angle = Range(0f, Mathf.PI * 2f);
                float r = (float)Math.Sqrt(Math.Max(0f, 1f - z * z));
                return new Vector3(r * (float)Math.Cos(angle), r * (float)Math.Sin(angle), z);
            }
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                float radius = (float)Math.Pow(NextFloat01(), 1.0 / 3.0);
                return onUnitSphere * radius;
            }
        }

        public static Color ColorHSV()
        {
            return ColorHSV(0f, 1f, 0f, 1f, 0f, 1f, 1f, 1f);
        }

        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax, float alphaMin, float alphaMax)
        {
            float h = Mathf.Lerp(hueMin, hueMax, value);
            float s = Mathf.Lerp(saturationMin, saturationMax, value);
            float v = Mathf.Lerp(valueMin, valueMax, value);
            Color result = Color.HSVToRGB(h, s, v, true);
            result.a = Mathf.Lerp(alphaMin, alphaMax, value);
            return result;
        }
    }
}
