// The host side of the engine stand-in (UnityEngine): the frame loop a host program or test drives, and the object registry.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        internal static GameObject s_ConstructingOwner;

        static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<ScriptableObject> s_ScriptableObjects = new List<ScriptableObject>();
        static readonly List<KeyValuePair<Object, float>> s_PendingDestroy = new List<KeyValuePair<Object, float>>();
        static readonly List<GameObject> s_PendingActivation = new List<GameObject>();
        static int s_DeferDepth;
        static bool s_QuitRequested;

        /// Raised once per frame after Update and the coroutines, before LateUpdate, with Time.deltaTime.
        internal static event Action<float> FrameTick;

        /// Raised by Reset(); subsystems clear their statics.
        internal static event Action Resetting;

        /// True once Application.Quit was called (until Reset).
        public static bool QuitRequested
        {
            get { return s_QuitRequested; }
            internal set { s_QuitRequested = value; }
        }

        // ================= Frame loop =================

        /// Runs one frame of the engine: Start, FixedUpdate (+physics), Update, coroutines, FrameTick, LateUpdate,
        /// Invoke timers, end-of-frame coroutines and destroys.
        public static void Step(float deltaTime = 1f / 60f)
        {
            if (deltaTime < 0f || float.IsNaN(deltaTime))
            {
                deltaTime = 0f;
            }
            Time.BeginFrame(deltaTime);
            Input.BeginFrame();
            CoroutineRunner.s_Phase = FramePhase.Start;
            SceneManager.ProcessPendingOperations();
            RunStarts();

            // Fixed steps, accumulated from scaled time, as Unity does (a bounded number per frame).
            CoroutineRunner.s_Phase = FramePhase.Fixed;
            float fdt = Time.fixedDeltaTime;
            if (fdt > 0f)
            {
                Time.s_FixedAccumulator += Time.deltaTime;
                int maxSteps = Math.Max(1, (int)Math.Ceiling(Time.maximumDeltaTime / fdt));
                int steps = 0;
                while (Time.s_FixedAccumulator >= fdt - 1e-6f && steps < maxSteps)
                {
                    Time.s_FixedAccumulator -= fdt;
                    steps++;
                    FixedStep(fdt);
                }
                if (steps >= maxSteps && Time.s_FixedAccumulator > fdt)
                {
                    Time.s_FixedAccumulator = 0f;
                }
            }

            CoroutineRunner.s_Phase = FramePhase.Update;
            RunMessage("Update");
            CoroutineRunner.s_Phase = FramePhase.Coroutines;
            CoroutineRunner.ResumeAfterUpdate();
            Action<float> tick = FrameTick;
            if (tick != null)
            {
                try
                {
                    tick(Time.deltaTime);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            CoroutineRunner.s_Phase = FramePhase.LateUpdate;
            RunMessage("LateUpdate");
            InvokeScheduler.Run();
            RenderCameras();
            CoroutineRunner.s_Phase = FramePhase.EndOfFrame;
            CoroutineRunner.ResumeEndOfFrame();
            ProcessDestroys();
            Compact();
            CoroutineRunner.s_Phase = FramePhase.Outside;
        }

        // The camera pass: on each enabled Camera's object, every enabled behaviour with OnRenderImage gets a source
        // and a destination texture; each destination is the next one's source, as Unity chains image effects.
        static void RenderCameras()
        {
            // Each camera's pass starts from an empty temporary texture that nothing draws the
            // scene into, unlike Unity, where the first OnRenderImage receives the camera's
            // rendered image. The last destination is only released, never shown on screen.
            foreach (Camera cam in Camera.allCameras)
            {
                RenderTexture source = RenderTexture.GetTemporary(cam.pixelWidth, cam.pixelHeight, 24);
                foreach (Component c in cam.gameObject.m_Components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    System.Reflection.MethodInfo m = (object)mb == null ? null : EngineMessages.FindRenderImage(mb.GetType());
                    if (m != null && mb.m_Live && mb.m_Started && !mb.m_Destroyed)
                    {
                        RenderTexture destination = RenderTexture.GetTemporary(cam.pixelWidth, cam.pixelHeight, 24);
                        EngineMessages.Call(mb, m, source, destination);
                        RenderTexture.ReleaseTemporary(source);
                        source = destination;
                    }
                }
                RenderTexture.ReleaseTemporary(source);
            }
        }

        /// Runs `frames` frames (fewer when Application.Quit is called). Answers how many ran.
        public static int Run(int frames, float deltaTime = 1f / 60f)
        {
            int i = 0;
            // Application.Quit does not end the process here, unlike a Unity player; it only sets
            // the flag, so this loop stops before the next frame and the return value is the count
            // of frames that actually ran.
            for (; i < frames && !s_QuitRequested; i++)
            {
                Step(deltaTime);
            }
            return i;
        }

        static void FixedStep(float fdt)
        {
            Time.s_FixedTime += fdt;
            Time.s_InFixedStep = true;
            try
            {
                RunMessage("FixedUpdate");
                try
                {
                    Physics.EngineFixedStep(fdt);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                CoroutineRunner.s_FixedStepCount++;
                CoroutineRunner.ResumeAfterFixedStep();
            }
            finally
            {
                Time.s_InFixedStep = false;
            }
        }

        static void RunStarts()
        {
            // Starts may enable or create further behaviours; those get their Start in the same pass.
            for (int pass = 0; pass < 8; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                {
                    if (mb.m_Live && !mb.m_Started && !mb.m_Destroyed)
                    {
                        any = true;
                        mb.m_Started = true;
                        EngineMessages.Call(mb, "Start");
                    }
                }
                if (!any)
                {
                    break;
                }
            }
        }

        static void RunMessage(string message)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Live && mb.m_Started && !mb.m_Destroyed)
                {
                    System.Reflection.MethodInfo m = EngineMessages.FindParameterless(mb.GetType(), message);
                    if (m != null)
                    {
                        EngineMessages.Call(mb, m);
                    }
                }
            }
        }

        // ================= Registry =================

        internal static void RegisterGameObject(GameObject go)
        {
            s_GameObjects.Add(go);
        }

        internal static void RegisterScriptableObject(ScriptableObject so)
        {
            s_ScriptableObjects.Add(so);
        }

        internal static void WakeScriptableObject(ScriptableObject so)
        {
            EngineMessages.Call(so, "Awake");
            if (!so.m_Destroyed)
            {
                EngineMessages.Call(so, "OnEnable");
            }
        }

        internal static IEnumerable<GameObject> AllGameObjects()
        {
            foreach (GameObject go in s_GameObjects.ToArray())
            {
                if (!go.m_Destroyed)
                {
                    yield return go;
                }
            }
        }

        /// Every live component of type T on a GameObject that is activeInHierarchy (whatever its `enabled`).
        internal static IEnumerable<T> ActiveComponents<T>() where T : Component
        {
            foreach (GameObject go in s_GameObjects.ToArray())
            {
                if (go.m_Destroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.m_Components.ToArray())
                {
                    T t = c as T;
                    if ((object)t != null && !c.m_Destroyed)
                    {
                        yield return t;
                    }
                }
            }
        }

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            if (type.IsAssignableFrom(typeof(GameObject)))
            {
                foreach (GameObject go in AllGameObjects())
                {
                    if (includeInactive || go.activeInHierarchy)
                    {
                        yield return go;
                    }
                }
            }
            if (typeof(Component).IsAssignableFrom(type) || type.IsAssignableFrom(typeof(Component)) || type.IsInterface)
            {
                foreach (GameObject go in AllGameObjects())
                {
                    if (!includeInactive && !go.activeInHierarchy)
                    {
                        continue;
                    }
                    foreach (Component c in go.m_Components.ToArray())
                    {
                        if (!c.m_Destroyed && type.IsInstanceOfType(c))
                        {
                            yield return c;
                        }
                    }
                }
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAssignableFrom(typeof(ScriptableObject)) || type.IsInterface)
            {
                foreach (ScriptableObject so in s_ScriptableObjects.ToArray())
                {
                    if (!so.m_Destroyed && type.IsInstanceOfType(so))
                    {
                        yield return so;
                    }
                }
            }
        }

        internal static List<GameObject> RootsOf(SceneData scene)
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in s_GameObjects)
            {
                if (!go.m_Destroyed && (object)go.m_Transform.m_Parent == null && go.m_Scene == scene)
                {
                    roots.Add(go);
                }
            }
            return roots;
        }

        internal static int RootSiblingIndex(GameObject go)
        {
            return RootsOf(go.m_Scene).IndexOf(go);
        }

        internal static void SetRootSiblingIndex(GameObject go, int index)
        {
            List<GameObject> roots = RootsOf(go.m_Scene);
            roots.Remove(go);
            s_GameObjects.Remove(go);
            if (index < 0)
            {
                index = 0;
            }
            if (index >= roots.Count)
            {
                s_GameObjects.Add(go);
            }
            else
            {
                s_GameObjects.Insert(s_GameObjects.IndexOf(roots[index]), go);
            }
        }

        static void Compact()
        {
            s_GameObjects.RemoveAll(g => g.m_Destroyed);
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
            s_ScriptableObjects.RemoveAll(s => s.m_Destroyed);
        }

        // ================= Components and activation =================

        internal static Component CreateComponent(GameObject go, Type type)
        {
            GameObject previous = s_ConstructingOwner;
            s_ConstructingOwner = go;
            Component c;
            try
            {
                c = (Component)Activator.CreateInstance(type, true);
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                throw e.InnerException ?? e;
            }
            finally
            {
                s_ConstructingOwner = previous;
            }
            c.m_GameObject = go;
            ObjectCloner.FillSerializedDefaults(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if ((object)mb != null)
            {
                AddBehaviour(mb);
            }
            return c;
        }

        static readonly Dictionary<Type, int> s_ExecutionOrder = new Dictionary<Type, int>();

        static int ExecutionOrder(Type t)
        {
            int order;
            if (!s_ExecutionOrder.TryGetValue(t, out order))
            {
                DefaultExecutionOrder a = (DefaultExecutionOrder)Attribute.GetCustomAttribute(t, typeof(DefaultExecutionOrder), true);
                order = a == null ? 0 : a.order;
                s_ExecutionOrder[t] = order;
            }
            return order;
        }

        // Keeps behaviours in [DefaultExecutionOrder] order (then creation order) for the per-frame messages.
        static void AddBehaviour(MonoBehaviour mb)
        {
            int order = ExecutionOrder(mb.GetType());
            int i = s_Behaviours.Count;
            while (i > 0 && ExecutionOrder(s_Behaviours[i - 1].GetType()) > order)
            {
                i--;
            }
            s_Behaviours.Insert(i, mb);
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == null || go.m_Destroyed)
            {
                return null;
            }
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
            {
                Debug.LogError("AddComponent: cannot add a component of type " + type.Name + " (abstract or not a Component).");
                return null;
            }
            if (type == typeof(Transform))
            {
                return go.m_Transform;
            }
            if (type == typeof(RectTransform))
            {
                return ReplaceTransform(go);
            }
            if (Attribute.IsDefined(type, typeof(DisallowMultipleComponent), true) && go.GetComponent(type) != null)
            {
                Debug.LogError("Can't add component '" + type.Name + "' to " + go.name + " because such a component is already added to the game object!");
                return null;
            }
            BeginDefer();
            Component c;
            try
            {
                foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                {
                    foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    {
                        if (t != null && go.GetComponent(t) == null)
                        {
                            AddComponent(go, t);
                        }
                    }
                }
                c = CreateComponent(go, type);
                go.m_Components.Add(c);
                QueueActivation(go);
            }
            finally
            {
                EndDefer();
            }
            return c;
        }

        static RectTransform ReplaceTransform(GameObject go)
        {
            RectTransform existing = go.m_Transform as RectTransform;
            if ((object)existing != null)
            {
                return existing;
            }
            Transform old = go.m_Transform;
            RectTransform rt = (RectTransform)CreateComponent(go, typeof(RectTransform));
            rt.EngineTakeOver(old);
            go.m_Components[go.m_Components.IndexOf(old)] = rt;
            go.m_Transform = rt;
            old.m_Destroyed = true;
            QueueActivation(go);
            return rt;
        }

        internal static void BeginDefer()
        {
            s_DeferDepth++;
        }

        internal static void EndDefer()
        {
            s_DeferDepth--;
            if (s_DeferDepth > 0)
            {
                return;
            }
            s_DeferDepth = 0;
            while (s_PendingActivation.Count > 0)
            {
                GameObject[] pending = s_PendingActivation.ToArray();
                s_PendingActivation.Clear();
                foreach (GameObject go in pending)
                {
                    RefreshSubtreeNow(go);
                }
            }
        }

        static void QueueActivation(GameObject go)
        {
            if (!s_PendingActivation.Contains(go))
            {
                s_PendingActivation.Add(go);
            }
        }

        internal static void RefreshHierarchy(GameObject go)
        {
            if (s_DeferDepth > 0)
            {
                QueueActivation(go);
                return;
            }
            RefreshSubtreeNow(go);
        }

        internal static void RefreshComponent(Component c)
        {
            if (s_DeferDepth > 0)
            {
                QueueActivation(c.m_GameObject);
                return;
            }
            RefreshComponentNow(c);
        }

        static void RefreshSubtreeNow(GameObject go)
        {
            if (go.m_Destroyed)
            {
                return;
            }
            foreach (Component c in go.m_Components.ToArray())
            {
                RefreshComponentNow(c);
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                RefreshSubtreeNow(child.m_GameObject);
            }
        }

        static void RefreshComponentNow(Component c)
        {
            if (c.m_Destroyed || (object)c.m_GameObject == null)
            {
                return;
            }
            GameObject go = c.m_GameObject;
            bool active = go.activeInHierarchy;
            MonoBehaviour mb = c as MonoBehaviour;
            if (active && !c.m_Awoken)
            {
                c.m_Awoken = true;
                if ((object)mb != null)
                {
                    EngineMessages.Call(mb, "Awake");
                    if (c.m_Destroyed)
                    {
                        return;
                    }
                    active = go.activeInHierarchy;
                }
            }
            bool live = active && c.EngineSelfEnabled;
            if (live != c.m_Live)
            {
                c.m_Live = live;
                if (live)
                {
                    SafeEngineHook(c, true);
                    if ((object)mb != null)
                    {
                        EngineMessages.Call(mb, "OnEnable");
                    }
                }
                else
                {
                    if ((object)mb != null)
                    {
                        EngineMessages.Call(mb, "OnDisable");
                    }
                    SafeEngineHook(c, false);
                }
            }
            if (!active && (object)mb != null)
            {
                CoroutineRunner.StopAll(mb);
            }
        }

        static void SafeEngineHook(Component c, bool enabled)
        {
            try
            {
                if (enabled)
                {
                    c.OnEngineEnabled();
                }
                else
                {
                    c.OnEngineDisabled();
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e, c);
            }
        }

        // ================= Destroy =================

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            s_PendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(0f, delay)));
        }

        static void ProcessDestroys()
        {
            if (s_PendingDestroy.Count == 0)
            {
                return;
            }
            KeyValuePair<Object, float>[] pending = s_PendingDestroy.ToArray();
            s_PendingDestroy.Clear();
            foreach (KeyValuePair<Object, float> p in pending)
            {
                if (p.Key.m_Destroyed)
                {
                    continue;
                }
                if (p.Value <= Time.time + 1e-6f)
                {
                    DestroyNow(p.Key);
                }
                else
                {
                    s_PendingDestroy.Add(p);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.m_Destroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if ((object)go != null)
            {
                DestroyGameObject(go);
                return;
            }
            Component c = obj as Component;
            if ((object)c != null)
            {
                if (c is Transform)
                {
                    Debug.LogError("Destroying the Transform component of a GameObject is not permitted; destroy the GameObject instead.");
                    return;
                }
                DisableComponent(c);
                DestroyComponent(c);
                if ((object)c.m_GameObject != null)
                {
                    c.m_GameObject.m_Components.Remove(c);
                }
                return;
            }
            ScriptableObject so = obj as ScriptableObject;
            if ((object)so != null)
            {
                EngineMessages.Call(so, "OnDisable");
                EngineMessages.Call(so, "OnDestroy");
            }
            obj.m_Destroyed = true;
        }

        static void DestroyGameObject(GameObject go)
        {
            List<GameObject> tree = new List<GameObject>();
            CollectTree(go, tree);
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.m_Components.ToArray())
                {
                    DisableComponent(c);
                }
            }
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.m_Components.ToArray())
                {
                    DestroyComponent(c);
                }
                g.m_Destroyed = true;
            }
            Transform parent = go.m_Transform.m_Parent;
            if ((object)parent != null)
            {
                parent.m_Children.Remove(go.m_Transform);
            }
        }

        static void CollectTree(GameObject go, List<GameObject> tree)
        {
            if (go.m_Destroyed)
            {
                return;
            }
            tree.Add(go);
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                CollectTree(child.m_GameObject, tree);
            }
        }

        static void DisableComponent(Component c)
        {
            if (c.m_Destroyed || !c.m_Live)
            {
                return;
            }
            c.m_Live = false;
            MonoBehaviour mb = c as MonoBehaviour;
            if ((object)mb != null)
            {
                EngineMessages.Call(mb, "OnDisable");
            }
            SafeEngineHook(c, false);
        }

        static void DestroyComponent(Component c)
        {
            if (c.m_Destroyed)
            {
                return;
            }
            MonoBehaviour mb = c as MonoBehaviour;
            if ((object)mb != null)
            {
                CoroutineRunner.StopAll(mb);
                InvokeScheduler.Cancel(mb, null);
                if (mb.m_Awoken)
                {
                    EngineMessages.Call(mb, "OnDestroy");
                }
            }
            c.m_Destroyed = true;
        }

        // ================= Quit =================

        internal static void SendApplicationQuit()
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (!mb.m_Destroyed && mb.m_Awoken)
                {
                    EngineMessages.Call(mb, "OnApplicationQuit");
                }
            }
        }

        // ================= Reset =================

        /// Clears every object, scene (and scene registration), time, input, timers and the stand-ins' statics.
        public static void Reset()
        {
            Action resetting = Resetting;
            if (resetting != null)
            {
                foreach (Action a in resetting.GetInvocationList())
                {
                    try
                    {
                        ((Action)a)();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
            foreach (GameObject go in s_GameObjects)
            {
                foreach (Component c in go.m_Components)
                {
                    c.m_Destroyed = true;
                    c.m_Live = false;
                }
                go.m_Destroyed = true;
            }
            foreach (MonoBehaviour mb in s_Behaviours)
            {
                mb.m_Destroyed = true;
            }
            foreach (ScriptableObject so in s_ScriptableObjects)
            {
                so.m_Destroyed = true;
            }
            s_GameObjects.Clear();
            s_Behaviours.Clear();
            s_ScriptableObjects.Clear();
            s_PendingDestroy.Clear();
            s_PendingActivation.Clear();
            s_DeferDepth = 0;
            s_QuitRequested = false;
            CoroutineRunner.Reset();
            InvokeScheduler.Reset();
            Time.Reset();
            Input.Reset();
            SceneManager.Reset();
            PlayerPrefs.EngineReset();
            Resources.EngineReset();
            Screen.EngineReset();
            QualitySettings.EngineReset();
            Cursor.EngineReset();
            Application.EngineReset();
        }
    }
}
