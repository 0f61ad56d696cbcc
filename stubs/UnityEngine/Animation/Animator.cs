// Stand-in for the Unity engine's Animator (UnityEngine): keeps parameters, the state set by Play and its normalized time (frame tick), declared exit-time transitions, and calls the StateMachineBehaviours it holds; poses nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        // ---- static: name hashing ----

        static readonly Dictionary<int, string> s_HashNames = new Dictionary<int, string>();
        static readonly uint[] s_Crc = MakeCrcTable();

        static Animator()
        {
            EngineHost.FrameTick += EngineFrameAdvance;
        }

        static uint[] MakeCrcTable()
        {
            uint[] table = new uint[256];
            for (uint i = 0; i < 256; i++)
            {
                uint c = i;
                for (int k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                }
                table[i] = c;
            }
            return table;
        }

        // CRC-32 of the UTF-8 name, as the engine hashes state and parameter names.
        public static int StringToHash(string name)
        {
            if (name == null)
            {
                name = "";
            }
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name))
            {
                crc = s_Crc[(crc ^ b) & 0xFF] ^ (crc >> 8);
            }
            int hash = (int)(crc ^ 0xFFFFFFFFu);
            lock (s_HashNames)
            {
                s_HashNames[hash] = name;
            }
            return hash;
        }

        static string NameOfHash(int hash)
        {
            lock (s_HashNames)
            {
                string name;
                return s_HashNames.TryGetValue(hash, out name) ? name : null;
            }
        }

        // ---- parameters ----

        sealed class Param
        {
            public AnimatorControllerParameter Decl;
            public int Hash;
            public float F;
            public int I;
            public bool B;
            public float DampVelocity;

            public void Reset()
            {
                F = Decl.defaultFloat;
                I = Decl.defaultInt;
                B = Decl.defaultBool;
                DampVelocity = 0f;
            }
        }

        readonly List<Param> m_Params = new List<Param>();

        // ---- states and layers ----

        sealed class StateDef
        {
            public string Name;
            public int ShortHash;
            public int FullHash;
            public int Layer;
            public float Length = 1f;
            public bool Loop;
            public float Speed = 1f;
            public int TagHash;
            public StateDef ExitTo;
            public float ExitDuration;
            public string ExitCondition;
            public readonly List<KeyValuePair<float, string>> Events = new List<KeyValuePair<float, string>>();
        }

        sealed class LayerState
        {
            public string Name;
            public float Weight;
            public StateDef Current;
            public float NormalizedTime;
            public StateDef Next;
            public float TransitionTime;
        }

        sealed class BehaviourEntry
        {
            public StateMachineBehaviour Behaviour;
            public string StateName;
        }

        readonly List<StateDef> m_States = new List<StateDef>();
        readonly List<LayerState> m_Layers = new List<LayerState>();
        readonly List<BehaviourEntry> m_Behaviours = new List<BehaviourEntry>();

        readonly Vector3[] m_IKPosition = new Vector3[4];
        readonly Quaternion[] m_IKRotation = { Quaternion.identity, Quaternion.identity, Quaternion.identity, Quaternion.identity };
        readonly float[] m_IKPositionWeight = new float[4];
        readonly float[] m_IKRotationWeight = new float[4];
        readonly Vector3[] m_IKHintPosition = new Vector3[4];
        readonly float[] m_IKHintPositionWeight = new float[4];
        Vector3 m_LookAtPosition;
        float m_LookAtWeight;
        float m_LookAtBodyWeight;
        float m_LookAtHeadWeight = 1f;
        float m_LookAtEyesWeight;
        float m_LookAtClampWeight = 0.5f;
        bool m_HasBodyPosition;
        Vector3 m_BodyPosition;

        public Animator()
        {
            m_Layers.Add(new LayerState { Name = "Base Layer", Weight = 1f });
        }

        // ---- plain settings ----

        public float speed { get; set; } = 1f;

        public bool applyRootMotion { get; set; }

        public AnimatorUpdateMode updateMode { get; set; }

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public bool keepAnimatorControllerStateOnDisable { get; set; }

        public Vector3 bodyPosition
        {
            get { return m_HasBodyPosition ? m_BodyPosition : transform.position; }
            set
            {
                m_HasBodyPosition = true;
                m_BodyPosition = value;
            }
        }

        // ---- host side: what the controller asset would declare ----

        public AnimatorControllerParameter AddParameter(string name, AnimatorControllerParameterType type)
        {
            AnimatorControllerParameter p = new AnimatorControllerParameter(name, type);
            AddParameter(p);
            return p;
        }

        public void AddParameter(AnimatorControllerParameter parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter");
            }
            Param existing = FindParam(StringToHash(parameter.name));
            if (existing != null)
            {
                existing.Decl = parameter.EngineCopy();
                existing.Reset();
                return;
            }
            Param p = new Param { Decl = parameter.EngineCopy(), Hash = StringToHash(parameter.name) };
            p.Reset();
            m_Params.Add(p);
        }

        // Declares a state (its clip length in seconds, whether it loops, its layer and tag). The first state of a
        // layer is that layer's default state.
        public void AddState(string name, float length = 1f, bool loop = false, int layer = 0, string tag = null)
        {
            while (layer >= m_Layers.Count)
            {
                m_Layers.Add(new LayerState { Name = "Layer " + m_Layers.Count, Weight = 0f });
            }
            StateDef s = MakeState(name, layer);
            s.Length = length > 0f ? length : 1f;
            s.Loop = loop;
            s.TagHash = StringToHash(tag ?? "");
        }

        // Declares an exit-time transition: once <from> has played through, the layer blends into <to> over duration
        // seconds (IsInTransition, GetAnimatorTransitionInfo named "<from> -> <to>"), then <to> is current. With a
        // condition, the transition starts as soon as that bool parameter is true instead.
        public void AddTransition(string from, string to, float duration, int layer = 0, string condition = null)
        {
            StateDef s = ResolveState(from, ref layer);
            s.ExitTo = ResolveState(to, ref layer);
            s.ExitDuration = duration;
            s.ExitCondition = condition;
        }

        // Declares an animation event of the state's clip: when the state's normalized time passes normalizedTime
        // (each loop, for a looping state), functionName is called on the MonoBehaviours of this GameObject.
        public void AddEvent(string stateName, float normalizedTime, string functionName)
        {
            int layer = -1;
            ResolveState(stateName, ref layer).Events.Add(new KeyValuePair<float, string>(normalizedTime, functionName));
        }

        // Gives the Animator a StateMachineBehaviour the controller asset would hold. With a state name it only hears
        // about that state; without one it hears about every state.
        public void AddBehaviour(StateMachineBehaviour behaviour, string stateName = null)
        {
            if (behaviour == null)
            {
                throw new ArgumentNullException("behaviour");
            }
            m_Behaviours.Add(new BehaviourEntry { Behaviour = behaviour, StateName = stateName });
        }

        public T AddBehaviour<T>(string stateName = null) where T : StateMachineBehaviour
        {
            T b = ScriptableObject.CreateInstance<T>();
            AddBehaviour(b, stateName);
            return b;
        }

        // ---- parameters API ----

        public int parameterCount
        {
            get { return m_Params.Count; }
        }

        public AnimatorControllerParameter GetParameter(int index)
        {
            if (index < 0 || index >= m_Params.Count)
            {
                throw new IndexOutOfRangeException("Index must be between 0 and " + m_Params.Count);
            }
            return m_Params[index].Decl.EngineCopy();
        }

        Param FindParam(int hash)
        {
            foreach (Param p in m_Params)
            {
                if (p.Hash == hash)
                {
                    return p;
                }
            }
            return null;
        }

        // A parameter set before it was declared is added (no controller asset lists them).
        Param ParamForSet(int hash, string name, AnimatorControllerParameterType type)
        {
            // Unity does not do this: setting an undeclared parameter changes nothing there and
            // logs a warning that the parameter does not exist.
            Param p = FindParam(hash);
            if (p == null)
            {
                string n = name ?? NameOfHash(hash) ?? hash.ToString();
                p = new Param { Decl = new AnimatorControllerParameter(n, type), Hash = hash };
                p.Reset();
                m_Params.Add(p);
            }
            return p;
        }

        static float AsFloat(Param p)
        {
            switch (p.Decl.type)
            {
                case AnimatorControllerParameterType.Int:
                    return p.I;
                case AnimatorControllerParameterType.Bool:
                case AnimatorControllerParameterType.Trigger:
                    return p.B ? 1f : 0f;
                default:
                    return p.F;
            }
        }

        static void Store(Param p, float f, int i, bool b)
        {
            p.F = f;
            p.I = i;
            p.B = b;
        }

        public void SetFloat(string name, float value)
        {
            SetFloat(StringToHash(name), value);
        }

        public void SetFloat(int id, float value)
        {
            Param p = ParamForSet(id, null, AnimatorControllerParameterType.Float);
            Store(p, value, (int)value, value != 0f);
        }

        public float GetFloat(string name)
        {
            return GetFloat(StringToHash(name));
        }

        public float GetFloat(int id)
        {
            Param p = FindParam(id);
            return p == null ? 0f : AsFloat(p);
        }

        public void SetInteger(string name, int value)
        {
            SetInteger(StringToHash(name), value);
        }

        public void SetInteger(int id, int value)
        {
            Param p = ParamForSet(id, null, AnimatorControllerParameterType.Int);
            Store(p, value, value, value != 0);
        }

        public int GetInteger(string name)
        {
            return GetInteger(StringToHash(name));
        }

        public int GetInteger(int id)
        {
            Param p = FindParam(id);
            if (p == null)
            {
                return 0;
            }
            return p.Decl.type == AnimatorControllerParameterType.Int ? p.I : (int)AsFloat(p);
        }

        public void SetBool(string name, bool value)
        {
            SetBool(StringToHash(name), value);
        }

        public void SetBool(int id, bool value)
        {
            Param p = ParamForSet(id, null, AnimatorControllerParameterType.Bool);
            Store(p, value ? 1f : 0f, value ? 1 : 0, value);
        }

        public bool GetBool(string name)
        {
            return GetBool(StringToHash(name));
        }

        public bool GetBool(int id)
        {
            Param p = FindParam(id);
            if (p == null)
            {
                return false;
            }
            return p.Decl.type == AnimatorControllerParameterType.Bool || p.Decl.type == AnimatorControllerParameterType.Trigger
                ? p.B
                : AsFloat(p) != 0f;
        }

        // Without a controller no transition consumes a trigger: it stays set until ResetTrigger.
        public void SetTrigger(string name)
        {
            SetTrigger(StringToHash(name));
        }

        public void SetTrigger(int id)
        {
            Param p = ParamForSet(id, null, AnimatorControllerParameterType.Trigger);
            Store(p, 1f, 1, true);
        }

        public void ResetTrigger(string name)
        {
            ResetTrigger(StringToHash(name));
        }

        public void ResetTrigger(int id)
        {
            Param p = ParamForSet(id, null, AnimatorControllerParameterType.Trigger);
            Store(p, 0f, 0, false);
        }

        // ---- states ----

        StateDef MakeState(string name, int layer)
        {
            string shortName = name ?? "";
            string fullPath;
            int dot = shortName.LastIndexOf('.');
            if (dot >= 0)
            {
                fullPath = shortName;
                shortName = shortName.Substring(dot + 1);
            }
            else
            {
                fullPath = m_Layers[layer].Name + "." + shortName;
            }
            int shortHash = StringToHash(shortName);
            int fullHash = StringToHash(fullPath);
            foreach (StateDef s in m_States)
            {
                if (s.Layer == layer && s.FullHash == fullHash)
                {
                    return s;
                }
            }
            StateDef def = new StateDef { Name = shortName, ShortHash = shortHash, FullHash = fullHash, Layer = layer, TagHash = StringToHash("") };
            AnimationClip clip = runtimeAnimatorController != null ? runtimeAnimatorController.EngineFindClip(shortName) : null;
            if (clip != null)
            {
                def.Length = clip.length > 0f ? clip.length : 1f;
                def.Loop = clip.isLooping;
            }
            m_States.Add(def);
            return def;
        }

        StateDef FindState(string name, int layer)
        {
            int hash = StringToHash(name ?? "");
            foreach (StateDef s in m_States)
            {
                if ((layer < 0 || s.Layer == layer) && (s.FullHash == hash || (s.ShortHash == hash && name.IndexOf('.') < 0)))
                {
                    return s;
                }
            }
            return null;
        }

        StateDef ResolveState(string name, ref int layer)
        {
            StateDef s = FindState(name, layer);
            if (s != null)
            {
                layer = s.Layer;
                return s;
            }
            if (layer < 0)
            {
                layer = 0;
            }
            return MakeState(name, layer);
        }

        StateDef DefaultState(int layer)
        {
            foreach (StateDef s in m_States)
            {
                if (s.Layer == layer)
                {
                    return s;
                }
            }
            return null;
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            StateDef s = ResolveState(stateName, ref layer);
            EnterState(layer, s, normalizedTime);
        }

        // Play with no time given leaves a state that is already playing alone; otherwise the state is (re)entered:
        // OnStateExit for the old state, then OnStateEnter for the new one.
        void EnterState(int layer, StateDef state, float normalizedTime, bool forceReenter = false)
        {
            LayerState ls = m_Layers[layer];
            bool noTime = float.IsNegativeInfinity(normalizedTime);
            if (ls.Current == state && noTime && !forceReenter)
            {
                return;
            }
            StateDef old = ls.Current;
            AnimatorStateInfo oldInfo = MakeInfo(layer);
            ls.Current = state;
            ls.Next = null;
            ls.NormalizedTime = noTime ? 0f : normalizedTime;
            if (!isActiveAndEnabled)
            {
                return;
            }
            if (old != null && IsNamed(old))
            {
                Notify(old, layer, oldInfo, Callback.Exit);
            }
            if (ls.Current == state)
            {
                Notify(state, layer, MakeInfo(layer), Callback.Enter);
            }
        }

        static bool IsNamed(StateDef s)
        {
            return s.Name == null || s.Name.Length > 0;
        }

        AnimatorStateInfo MakeInfo(int layer)
        {
            AnimatorStateInfo info = new AnimatorStateInfo();
            if (layer < 0 || layer >= m_Layers.Count)
            {
                return info;
            }
            LayerState ls = m_Layers[layer];
            StateDef s = ls.Current;
            if (s == null)
            {
                // Before anything played: the layer's unnamed entry state, whose time still runs.
                info.m_Length = 1f;
                info.m_Speed = 1f;
                info.m_SpeedMultiplier = 1f;
                info.m_NormalizedTime = ls.NormalizedTime;
                return info;
            }
            info.m_FullPath = s.FullHash;
            info.m_ShortName = s.ShortHash;
            info.m_NormalizedTime = ls.NormalizedTime;
            info.m_Length = s.Length;
            info.m_Speed = s.Speed;
            // speedMultiplier is always 1 in this stub. In Unity it carries the value of the
            // state's speed multiplier parameter when the state uses one.
            info.m_SpeedMultiplier = 1f;
            info.m_Tag = s.TagHash;
            info.m_Loop = s.Loop;
            return info;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return MakeInfo(layerIndex);
        }

        public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex)
        {
            AnimatorTransitionInfo info = new AnimatorTransitionInfo();
            if (IsInTransition(layerIndex))
            {
                LayerState ls = m_Layers[layerIndex];
                info.m_Name = StringToHash(ls.Current.Name + " -> " + ls.Next.Name);
                info.m_Duration = ls.Current.ExitDuration;
                info.m_NormalizedTime = info.m_Duration > 0f ? ls.TransitionTime / info.m_Duration : 1f;
            }
            return info;
        }

        public bool IsInTransition(int layerIndex)
        {
            return layerIndex >= 0 && layerIndex < m_Layers.Count && m_Layers[layerIndex].Next != null;
        }

        // ---- layers ----

        // ---- behaviours ----

        public T GetBehaviour<T>() where T : StateMachineBehaviour
        {
            foreach (BehaviourEntry e in m_Behaviours)
            {
                T t = e.Behaviour as T;
                if (t != null)
                {
                    return t;
                }
            }
            return null;
        }

        enum Callback
        {
            Enter,
            Update,
            Exit
        }

        bool Matches(BehaviourEntry e, StateDef s)
        {
            if (e.StateName == null)
            {
                return true;
            }
            int h = StringToHash(e.StateName);
            return h == s.ShortHash || h == s.FullHash;
        }

        void Notify(StateDef state, int layer, AnimatorStateInfo info, Callback which)
        {
            BehaviourEntry[] entries = m_Behaviours.ToArray();
            foreach (BehaviourEntry e in entries)
            {
                if (e.Behaviour == null || !Matches(e, state))
                {
                    continue;
                }
                try
                {
                    switch (which)
                    {
                        case Callback.Enter:
                            e.Behaviour.OnStateEnter(this, info, layer);
                            break;
                        case Callback.Update:
                            e.Behaviour.OnStateUpdate(this, info, layer);
                            break;
                        case Callback.Exit:
                            e.Behaviour.OnStateExit(this, info, layer);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // As the engine: an exception in one callback is logged and the others still run.
                    Debug.LogError(ex.ToString());
                }
            }
        }

        // ---- time ----

        // Advances every layer's state by deltaTime (scaled by speed), then sends OnStateUpdate.
        public void Update(float deltaTime)
        {
            EngineAdvance(deltaTime);
        }

        internal void EngineAdvance(float deltaTime)
        {
            List<string> events = null;
            for (int layer = 0; layer < m_Layers.Count; layer++)
            {
                LayerState ls = m_Layers[layer];
                StateDef s = ls.Current;
                float length = s != null ? s.Length : 1f;
                float stateSpeed = s != null ? s.Speed : 1f;
                float before = ls.NormalizedTime;
                ls.NormalizedTime += deltaTime * speed * stateSpeed / length;
                if (s != null)
                {
                    foreach (KeyValuePair<float, string> e in s.Events)
                    {
                        bool passed = s.Loop
                            ? Mathf.Floor(ls.NormalizedTime - e.Key) > Mathf.Floor(before - e.Key)
                            : before < e.Key && e.Key <= ls.NormalizedTime;
                        if (passed)
                        {
                            (events ?? (events = new List<string>())).Add(e.Value);
                        }
                    }
                }
                if (ls.Next != null && (ls.TransitionTime += deltaTime * speed) >= s.ExitDuration)
                {
                    EnterState(layer, ls.Next, 0f);
                }
                else if (ls.Next == null && s != null && s.ExitTo != null
                    && (s.ExitCondition != null ? GetBool(s.ExitCondition) : ls.NormalizedTime >= 1f))
                {
                    ls.Next = s.ExitTo;
                    ls.TransitionTime = 0f;
                }
            }
            if (!isActiveAndEnabled)
            {
                return;
            }
            // As the engine, the clip events are sent after the animator's update.
            if (events != null)
            {
                foreach (string function in events)
                {
                    gameObject.SendMessage(function, null, SendMessageOptions.RequireReceiver);
                }
            }
            for (int layer = 0; layer < m_Layers.Count; layer++)
            {
                StateDef s = m_Layers[layer].Current;
                if (s != null && IsNamed(s))
                {
                    Notify(s, layer, MakeInfo(layer), Callback.Update);
                }
            }
        }

        static void EngineFrameAdvance(float deltaTime)
        {
            List<Animator> animators = new List<Animator>(EngineHost.ActiveComponents<Animator>());
            foreach (Animator a in animators)
            {
                if (!a.isActiveAndEnabled || a.updateMode == AnimatorUpdateMode.AnimatePhysics)
                {
                    continue;
                }
                a.EngineAdvance(a.updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : deltaTime);
            }
        }

        // AnimatePhysics animators run in the fixed step (called from Physics.EngineFixedStep).
        internal static void EngineFixedAdvance(float fixedDeltaTime)
        {
            List<Animator> animators = new List<Animator>(EngineHost.ActiveComponents<Animator>());
            foreach (Animator a in animators)
            {
                if (a.isActiveAndEnabled && a.updateMode == AnimatorUpdateMode.AnimatePhysics)
                {
                    a.EngineAdvance(fixedDeltaTime);
                }
            }
        }

        // ---- enable / disable / rebind ----

        // Becoming live: each layer starts in its default state (the first declared one) unless it already has one.
        internal override void OnEngineEnabled()
        {
            if (m_ResetOnEnable)
            {
                m_ResetOnEnable = false;
                ResetToDefaults();
            }
            for (int layer = 0; layer < m_Layers.Count; layer++)
            {
                LayerState ls = m_Layers[layer];
                if (ls.Current != null)
                {
                    continue;
                }
                StateDef def = DefaultState(layer);
                if (def == null)
                {
                    continue;
                }
                ls.Current = def;
                ls.NormalizedTime = 0f;
                foreach (BehaviourEntry e in m_Behaviours.ToArray())
                {
                    if (e.StateName != null && Matches(e, def) && e.Behaviour != null)
                    {
                        e.Behaviour.OnStateEnter(this, MakeInfo(layer), layer);
                    }
                }
            }
        }

        // As the engine: unless keepAnimatorControllerStateOnDisable is set, an Animator that was disabled comes back
        // with default states and parameters. The reset is done when it becomes live again, so scripts can still read
        // the values in their OnDisable.
        bool m_ResetOnEnable;

        internal override void OnEngineDisabled()
        {
            if (!keepAnimatorControllerStateOnDisable)
            {
                m_ResetOnEnable = true;
            }
        }

        void ResetToDefaults()
        {
            foreach (Param p in m_Params)
            {
                p.Reset();
            }
            foreach (LayerState ls in m_Layers)
            {
                ls.Current = null;
                ls.Next = null;
                ls.NormalizedTime = 0f;
            }
        }

        /// <summary>
        /// The body is empty in this stub, so this call does nothing. In Unity it ends the playback
        /// mode that StartPlayback began.
        /// </summary>
        public void StopPlayback()
        {
        }

        // ---- IK and bones (values are kept; nothing is posed) ----

        public Transform GetBoneTransform(HumanBodyBones humanBoneId)
        {
            // This stub always returns null, even for a humanoid. Unity returns the Transform
            // mapped to that bone on a humanoid avatar, and gives null only when no bone is mapped
            // or the rig is not humanoid.
            return null;
        }

        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition)
        {
            // The IK and look-at setters in this stub only store values, and they accept calls at
            // any time. Unity applies these values during the IK pass and logs a warning when they
            // are set outside OnAnimatorIK or OnStateIK.
            m_IKPosition[(int)goal] = goalPosition;
        }

        public void SetIKPositionWeight(AvatarIKGoal goal, float value)
        {
            m_IKPositionWeight[(int)goal] = Mathf.Clamp01(value);
        }

        public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation)
        {
            m_IKRotation[(int)goal] = goalRotation;
        }

        public void SetIKRotationWeight(AvatarIKGoal goal, float value)
        {
            m_IKRotationWeight[(int)goal] = Mathf.Clamp01(value);
        }

        public void SetIKHintPosition(AvatarIKHint hint, Vector3 hintPosition)
        {
            m_IKHintPosition[(int)hint] = hintPosition;
        }

        public void SetIKHintPositionWeight(AvatarIKHint hint, float value)
        {
            m_IKHintPositionWeight[(int)hint] = Mathf.Clamp01(value);
        }

        public void SetLookAtPosition(Vector3 lookAtPosition)
        {
            m_LookAtPosition = lookAtPosition;
        }

        public void SetLookAtWeight(float weight, float bodyWeight = 0f, float headWeight = 1f, float eyesWeight = 0f, float clampWeight = 0.5f)
        {
            m_LookAtWeight = Mathf.Clamp01(weight);
            m_LookAtBodyWeight = Mathf.Clamp01(bodyWeight);
            m_LookAtHeadWeight = Mathf.Clamp01(headWeight);
            m_LookAtEyesWeight = Mathf.Clamp01(eyesWeight);
            m_LookAtClampWeight = Mathf.Clamp01(clampWeight);
        }
    }
}
