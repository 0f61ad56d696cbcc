// Stand-in for UnityEngine.ParticleSystem (+ its modules, Particle, MinMaxCurve), ParticleCollisionEvent and ParticlePhysicsExtensions: a simple particle simulation stepped each frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemCurveMode
    {
        Constant = 0,
        Curve = 1,
        TwoCurves = 2,
        TwoConstants = 3
    }

    public enum ParticleSystemGradientMode
    {
        Color = 0,
        Gradient = 1,
        TwoColors = 2,
        TwoGradients = 3,
        RandomColor = 4
    }

    public enum ParticleSystemSimulationSpace
    {
        Local = 0,
        World = 1,
        Custom = 2
    }

    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear = 0,
        StopEmitting = 1
    }

    public enum ParticleSystemStopAction
    {
        None = 0,
        Disable = 1,
        Destroy = 2,
        Callback = 3
    }

    public enum ParticleSystemShapeType
    {
        Sphere = 0,
        Hemisphere = 2,
        Cone = 4,
        Box = 5,
        Mesh = 6,
        Circle = 10,
        Edge = 12
    }

    public sealed class ParticleSystem : Component
    {
        [Serializable]
        public struct MinMaxCurve
        {
            private ParticleSystemCurveMode m_Mode;
            private float m_CurveMultiplier;
            private AnimationCurve m_CurveMin;
            private AnimationCurve m_CurveMax;
            private float m_ConstantMin;
            private float m_ConstantMax;

            public MinMaxCurve(float constant)
            {
                m_Mode = ParticleSystemCurveMode.Constant;
                m_CurveMultiplier = 0f;
                m_CurveMin = null;
                m_CurveMax = null;
                m_ConstantMin = 0f;
                m_ConstantMax = constant;
            }

            public float constant
            {
                get { return m_ConstantMax; }
                set { m_ConstantMax = value; }
            }

            // lerpFactor picks between the min and max forms (0 = min, 1 = max).
            public float Evaluate(float time, float lerpFactor)
            {
                switch (m_Mode)
                {
                    case ParticleSystemCurveMode.Constant:
                        return m_ConstantMax;
                    case ParticleSystemCurveMode.TwoConstants:
                        return Mathf.Lerp(m_ConstantMin, m_ConstantMax, lerpFactor);
                    case ParticleSystemCurveMode.Curve:
                        return m_CurveMax != null ? m_CurveMax.Evaluate(time) * m_CurveMultiplier : 0f;
                    default:
                        float a = m_CurveMin != null ? m_CurveMin.Evaluate(time) : 0f;
                        float b = m_CurveMax != null ? m_CurveMax.Evaluate(time) : 0f;
                        return Mathf.Lerp(a, b, lerpFactor) * m_CurveMultiplier;
                }
            }

            public static implicit operator MinMaxCurve(float constant)
            {
                return new MinMaxCurve(constant);
            }
        }

        [Serializable]
        public struct MinMaxGradient
        {
            private ParticleSystemGradientMode m_Mode;
            private Color m_ColorMin;
            private Color m_ColorMax;

            public MinMaxGradient(Color color)
            {
                m_Mode = ParticleSystemGradientMode.Color;
                m_ColorMin = Color.black;
                m_ColorMax = color;
            }

            public Color Evaluate(float time, float lerpFactor)
            {
                return m_Mode == ParticleSystemGradientMode.TwoColors ? Color.Lerp(m_ColorMin, m_ColorMax, lerpFactor) : m_ColorMax;
            }

            public static implicit operator MinMaxGradient(Color color)
            {
                return new MinMaxGradient(color);
            }
        }

        public struct Burst
        {
            public float time { get; set; }

            public MinMaxCurve count { get; set; }
        }

        [Serializable]
        public struct Particle
        {
            private Vector3 m_Position;
            private Vector3 m_Velocity;
            private Vector3 m_Rotation;
            private Vector3 m_StartSize;
            private Color32 m_StartColor;
            private uint m_RandomSeed;
            private float m_Lifetime;
            private float m_StartLifetime;

            public Vector3 position
            {
                get { return m_Position; }
                set { m_Position = value; }
            }

            public Vector3 velocity
            {
                get { return m_Velocity; }
                set { m_Velocity = value; }
            }

            public float remainingLifetime
            {
                get { return m_Lifetime; }
                set { m_Lifetime = value; }
            }

            public float startLifetime
            {
                get { return m_StartLifetime; }
                set { m_StartLifetime = value; }
            }

            public float startSize
            {
                get { return m_StartSize.x; }
                set { m_StartSize = new Vector3(value, value, value); }
            }

            public Color32 startColor
            {
                get { return m_StartColor; }
                set { m_StartColor = value; }
            }

            public float rotation
            {
                get { return m_Rotation.z; }
                set { m_Rotation = new Vector3(0f, 0f, value); }
            }

            public uint randomSeed
            {
                get { return m_RandomSeed; }
                set { m_RandomSeed = value; }
            }
        }

        public struct EmitParams
        {
            internal bool m_PositionSet;
            internal bool m_VelocitySet;
            internal bool m_ColorSet;
            internal bool m_SizeSet;
            internal bool m_LifetimeSet;
            private Vector3 m_Position;
            private Vector3 m_Velocity;
            private Color32 m_Color;
            private float m_Size;
            private float m_Lifetime;

            public Vector3 position
            {
                get { return m_Position; }
                set { m_Position = value; m_PositionSet = true; }
            }

            public Vector3 velocity
            {
                get { return m_Velocity; }
                set { m_Velocity = value; m_VelocitySet = true; }
            }

            public Color32 startColor
            {
                get { return m_Color; }
                set { m_Color = value; m_ColorSet = true; }
            }

            public float startSize
            {
                get { return m_Size; }
                set { m_Size = value; m_SizeSet = true; }
            }

            public float startLifetime
            {
                get { return m_Lifetime; }
                set { m_Lifetime = value; m_LifetimeSet = true; }
            }
        }

        // The modules are views onto the system: their setters write straight through (as Unity's do).
        public struct MainModule
        {
            private readonly ParticleSystem m_ParticleSystem;

            internal MainModule(ParticleSystem ps)
            {
                m_ParticleSystem = ps;
            }

            public float duration
            {
                get { return m_ParticleSystem.m_Duration; }
                set { m_ParticleSystem.m_Duration = Mathf.Max(0.05f, value); }
            }

            public bool loop
            {
                get { return m_ParticleSystem.m_Loop; }
                set { m_ParticleSystem.m_Loop = value; }
            }

            public MinMaxCurve startLifetime
            {
                get { return m_ParticleSystem.m_StartLifetime; }
                set { m_ParticleSystem.m_StartLifetime = value; }
            }

            public int maxParticles
            {
                get { return m_ParticleSystem.m_MaxParticles; }
                set { m_ParticleSystem.m_MaxParticles = Math.Max(0, value); }
            }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem m_ParticleSystem;

            internal EmissionModule(ParticleSystem ps)
            {
                m_ParticleSystem = ps;
            }

            public bool enabled
            {
                get { return m_ParticleSystem.m_EmissionEnabled; }
                set { m_ParticleSystem.m_EmissionEnabled = value; }
            }

            public MinMaxCurve rateOverTime
            {
                get { return m_ParticleSystem.m_RateOverTime; }
                set { m_ParticleSystem.m_RateOverTime = value; }
            }
        }

        private static readonly List<ParticleSystem> s_Simulating = new List<ParticleSystem>();

        // Settings (module state); defaults are Unity's for a new particle system.
        private float m_Duration = 5f;
        private bool m_Loop = true;
        private MinMaxCurve m_StartLifetime = 5f;
        private MinMaxCurve m_StartSpeed = 5f;
        private MinMaxCurve m_StartSize = 1f;
        private MinMaxCurve m_StartRotation = 0f;
        private MinMaxGradient m_StartColor = Color.white;
        private MinMaxCurve m_GravityModifier = 0f;
        private ParticleSystemSimulationSpace m_SimulationSpace = ParticleSystemSimulationSpace.Local;
        private float m_SimulationSpeed = 1f;
        private bool m_UseUnscaledTime;
        private bool m_PlayOnAwake = true;
        private int m_MaxParticles = 1000;
        private ParticleSystemStopAction m_StopAction = ParticleSystemStopAction.None;
        private bool m_EmissionEnabled = true;
        private MinMaxCurve m_RateOverTime = 10f;
        private readonly List<Burst> m_Bursts = new List<Burst>();
        private bool m_ShapeEnabled = true;
        private ParticleSystemShapeType m_ShapeType = ParticleSystemShapeType.Cone;
        private float m_ShapeRadius = 1f;
        private float m_ShapeAngle = 25f;
        private float m_ShapeArc = 360f;
        private Vector3 m_ShapePosition = Vector3.zero;

        // Run state.
        [NonSerialized]
        private List<Particle> m_Particles = new List<Particle>();
        private bool m_Playing;
        private bool m_Paused;
        private bool m_Emitting;
        private float m_Time;
        private float m_EmitAccumulator;
        /// <summary>
        /// Every system starts from the same fixed seed, so two fresh systems draw identical random
        /// sequences. Unity by default picks a new random seed for each system.
        /// </summary>
        private System.Random m_Random = new System.Random(1);

        static ParticleSystem()
        {
            EngineHost.FrameTick += TickAll;
            EngineHost.Resetting += () => s_Simulating.Clear();
        }

        private List<Particle> Particles
        {
            get
            {
                if (m_Particles == null)
                {
                    m_Particles = new List<Particle>();
                }
                return m_Particles;
            }
        }

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public EmissionModule emission
        {
            get { return new EmissionModule(this); }
        }

        private IEnumerable<ParticleSystem> Family(bool withChildren)
        {
            if (!withChildren)
            {
                return new[] { this };
            }
            return GetComponentsInChildren<ParticleSystem>(true);
        }

        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem ps in Family(withChildren))
            {
                ps.PlaySelf();
            }
        }

        private void PlaySelf()
        {
            if (m_Paused)
            {
                m_Paused = false;
                return;
            }
            if (!m_Playing || !m_Emitting)
            {
                m_Time = 0f;
                m_EmitAccumulator = 0f;
            }
            m_Playing = true;
            m_Emitting = true;
            Register();
        }

        public void Stop()
        {
            Stop(true, ParticleSystemStopBehavior.StopEmitting);
        }

        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (ParticleSystem ps in Family(withChildren))
            {
                ps.m_Playing = false;
                ps.m_Paused = false;
                ps.m_Emitting = false;
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear)
                {
                    ps.Particles.Clear();
                }
            }
        }

        public bool IsAlive()
        {
            return IsAlive(true);
        }

        public bool IsAlive(bool withChildren)
        {
            foreach (ParticleSystem ps in Family(withChildren))
            {
                if (ps.m_Playing || ps.Particles.Count > 0)
                {
                    return true;
                }
            }
            return false;
        }

        public void Emit(int count)
        {
            for (int i = 0; i < count; i++)
            {
                EmitOne();
            }
            Register();
        }

        public void Emit(EmitParams emitParams, int count)
        {
            for (int i = 0; i < count; i++)
            {
                if (!EmitOne())
                {
                    break;
                }
                Particle p = Particles[Particles.Count - 1];
                if (emitParams.m_PositionSet)
                {
                    p.position = emitParams.position;
                }
                if (emitParams.m_VelocitySet)
                {
                    p.velocity = emitParams.velocity;
                }
                if (emitParams.m_ColorSet)
                {
                    p.startColor = emitParams.startColor;
                }
                if (emitParams.m_SizeSet)
                {
                    p.startSize = emitParams.startSize;
                }
                if (emitParams.m_LifetimeSet)
                {
                    p.startLifetime = emitParams.startLifetime;
                    p.remainingLifetime = emitParams.startLifetime;
                }
                Particles[Particles.Count - 1] = p;
            }
            Register();
        }

        public int GetParticles(Particle[] particles)
        {
            if (particles == null)
            {
                throw new ArgumentNullException(nameof(particles));
            }
            int n = Math.Min(particles.Length, Particles.Count);
            Particles.CopyTo(0, particles, 0, n);
            return n;
        }

        // The first size entries become the live particles; entries with no lifetime left die.
        public void SetParticles(Particle[] particles, int size)
        {
            if (particles == null)
            {
                throw new ArgumentNullException(nameof(particles));
            }
            // A negative size empties the system in this stub, because the loop below then runs
            // zero times. In Unity, a negative size means the whole array.
            size = Math.Min(Math.Min(size, particles.Length), m_MaxParticles);
            Particles.Clear();
            for (int i = 0; i < size; i++)
            {
                if (particles[i].remainingLifetime > 0f)
                {
                    Particles.Add(particles[i]);
                }
            }
            Register();
        }

        // No particle physics here, so no collision is ever recorded.
        internal int CollisionEventsFor(GameObject go, List<ParticleCollisionEvent> collisionEvents)
        {
            if (collisionEvents == null)
            {
                throw new ArgumentNullException(nameof(collisionEvents));
            }
            collisionEvents.Clear();
            return 0;
        }

        internal override void OnEngineEnabled()
        {
            base.OnEngineEnabled();
            if (m_PlayOnAwake)
            {
                Stop(false, ParticleSystemStopBehavior.StopEmittingAndClear);
                PlaySelf();
            }
        }

        private void Register()
        {
            if (!s_Simulating.Contains(this))
            {
                s_Simulating.Add(this);
            }
        }

        private float NextRandom()
        {
            return (float)m_Random.NextDouble();
        }

        private bool EmitOne()
        {
            if (Particles.Count >= m_MaxParticles)
            {
                return false;
            }
            float age = m_Duration > 0f ? m_Time / m_Duration : 0f;
            float lifetime = m_StartLifetime.Evaluate(age, NextRandom());
            float speed = m_StartSpeed.Evaluate(age, NextRandom());
            Vector3 localPos = m_ShapePosition;
            Vector3 localDir = Vector3.forward;
            // Every shape type spreads start positions over a disc in the local XY plane, and only
            // Cone tilts the direction away from +Z. In Unity, sphere, hemisphere, box, mesh and
            // edge shapes place and aim particles by their own volume, surface or line.
            if (m_ShapeEnabled && m_ShapeRadius > 0f)
            {
                float a = NextRandom() * Mathf.Deg2Rad * m_ShapeArc;
                float r = m_ShapeRadius * Mathf.Sqrt(NextRandom());
                Vector3 offset = new Vector3(Mathf.Cos(a) * r, Mathf.Sin(a) * r, 0f);
                localPos += offset;
                if (m_ShapeType == ParticleSystemShapeType.Cone)
                {
                    float spread = Mathf.Tan(m_ShapeAngle * Mathf.Deg2Rad) * (r / m_ShapeRadius);
                    localDir = new Vector3(Mathf.Cos(a) * spread, Mathf.Sin(a) * spread, 1f).normalized;
                }
            }
            Particle p = new Particle();
            p.startLifetime = lifetime;
            p.remainingLifetime = lifetime;
            p.startSize = m_StartSize.Evaluate(age, NextRandom());
            p.rotation = m_StartRotation.Evaluate(age, NextRandom()) * Mathf.Rad2Deg;
            p.startColor = m_StartColor.Evaluate(age, NextRandom());
            p.randomSeed = (uint)m_Random.Next();
            if (m_SimulationSpace == ParticleSystemSimulationSpace.World)
            {
                p.position = transform.TransformPoint(localPos);
                p.velocity = (transform.rotation * localDir) * speed;
            }
            else
            {
                p.position = localPos;
                p.velocity = localDir * speed;
            }
            Particles.Add(p);
            return true;
        }

        // One step: particles age, fall by gravity and move; an emitting system adds rateOverTime per second.
        private void Step(float dt)
        {
            if (dt <= 0f)
            {
                return;
            }
            float age = m_Duration > 0f ? Mathf.Clamp01(m_Time / m_Duration) : 0f;
            // Gravity here is a fixed 9.81 downward on Y, scaled by the modifier at the midpoint
            // of its range. Unity scales Physics.gravity instead, so a changed project gravity has
            // no effect in this stub.
            Vector3 gravity = new Vector3(0f, -9.81f, 0f) * m_GravityModifier.Evaluate(age, 0.5f);
            for (int i = Particles.Count - 1; i >= 0; i--)
            {
                Particle p = Particles[i];
                p.remainingLifetime -= dt;
                if (p.remainingLifetime <= 0f)
                {
                    Particles.RemoveAt(i);
                    continue;
                }
                p.velocity += gravity * dt;
                p.position += p.velocity * dt;
                Particles[i] = p;
            }
            if (m_Playing && m_Emitting)
            {
                float before = m_Time;
                m_Time += dt;
                if (m_EmissionEnabled)
                {
                    foreach (Burst b in m_Bursts)
                    {
                        if (b.time >= before && b.time < m_Time)
                        {
                            Emit(Mathf.RoundToInt(b.count.Evaluate(age, NextRandom())));
                        }
                    }
                    m_EmitAccumulator += m_RateOverTime.Evaluate(age, NextRandom()) * dt;
                    int n = (int)m_EmitAccumulator;
                    m_EmitAccumulator -= n;
                    for (int i = 0; i < n; i++)
                    {
                        EmitOne();
                    }
                }
                if (m_Time >= m_Duration)
                {
                    if (m_Loop)
                    {
                        m_Time -= m_Duration;
                    }
                    else
                    {
                        m_Time = m_Duration;
                        m_Emitting = false;
                    }
                }
            }
            // Only a non-looping system that runs out on its own reaches the stop action here.
            // Stop clears m_Playing and a looping system never stops emitting, so neither ever
            // calls OnFinished. Unity runs the stop action once any stopped system's particles
            // have all died, whether it stopped on its own or through Stop.
            if (m_Playing && !m_Emitting && !m_Loop && Particles.Count == 0)
            {
                m_Playing = false;
                OnFinished();
            }
        }

        private void OnFinished()
        {
            switch (m_StopAction)
            {
                case ParticleSystemStopAction.Disable:
                    gameObject.SetActive(false);
                    break;
                case ParticleSystemStopAction.Destroy:
                    Object.Destroy(gameObject);
                    break;
                case ParticleSystemStopAction.Callback:
                    gameObject.SendMessage("OnParticleSystemStopped", null, SendMessageOptions.DontRequireReceiver);
                    break;
            }
        }

        private static void TickAll(float deltaTime)
        {
            foreach (ParticleSystem ps in s_Simulating.ToArray())
            {
                if (ps == null)
                {
                    s_Simulating.Remove(ps);
                    continue;
                }
                if (!ps.gameObject.activeInHierarchy || ps.m_Paused)
                {
                    continue;
                }
                if (!ps.m_Playing && ps.Particles.Count == 0)
                {
                    s_Simulating.Remove(ps);
                    continue;
                }
                float dt = (ps.m_UseUnscaledTime ? Time.unscaledDeltaTime : deltaTime) * ps.m_SimulationSpeed;
                ps.Step(dt);
            }
        }
    }

    public struct ParticleCollisionEvent
    {
        internal Vector3 m_Intersection;
        internal Vector3 m_Normal;

        public Vector3 intersection
        {
            get { return m_Intersection; }
        }

        public Vector3 normal
        {
            get { return m_Normal; }
        }
    }

    public static class ParticlePhysicsExtensions
    {
        public static int GetCollisionEvents(this ParticleSystem ps, GameObject go, List<ParticleCollisionEvent> collisionEvents)
        {
            if (ps == null)
            {
                throw new ArgumentNullException(nameof(ps));
            }
            return ps.CollisionEventsFor(go, collisionEvents);
        }
    }
}
