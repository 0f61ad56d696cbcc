// Stand-in for the Unity engine's SceneManager (UnityEngine.SceneManagement): scenes are built by code registered with
// EngineHost.RegisterScene; loads and unloads happen on a later frame, as in the engine.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        sealed class PendingOp
        {
            public bool Unload;
            public SceneData Scene;
            public LoadSceneMode Mode;
            public AsyncOperation Operation;
            public int QueuedFrame;
        }

        static readonly List<KeyValuePair<string, Action>> s_Registered = new List<KeyValuePair<string, Action>>();
        static readonly Dictionary<int, SceneData> s_ByHandle = new Dictionary<int, SceneData>();
        static readonly List<SceneData> s_Scenes = new List<SceneData>();
        static readonly Stack<SceneData> s_Building = new Stack<SceneData>();
        static readonly List<PendingOp> s_Pending = new List<PendingOp>();
        static SceneData s_Active;
        static SceneData s_DontDestroy;
        static int s_NextHandle;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        static SceneManager()
        {
            Reset();
        }

        // ---- Registry (host side) ----

        internal static void Register(string name, Action build)
        {
            for (int i = 0; i < s_Registered.Count; i++)
            {
                if (s_Registered[i].Key == name)
                {
                    s_Registered[i] = new KeyValuePair<string, Action>(name, build);
                    return;
                }
            }
            s_Registered.Add(new KeyValuePair<string, Action>(name, build));
        }

        internal static string RegisteredName(int buildIndex)
        {
            return buildIndex >= 0 && buildIndex < s_Registered.Count ? s_Registered[buildIndex].Key : null;
        }

        internal static int RegisteredIndex(string name)
        {
            for (int i = 0; i < s_Registered.Count; i++)
            {
                if (string.Equals(s_Registered[i].Key, name, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }

        internal static SceneData DataOf(int handle)
        {
            SceneData d;
            return s_ByHandle.TryGetValue(handle, out d) ? d : null;
        }

        static SceneData NewScene(string name, int buildIndex)
        {
            SceneData d = new SceneData { Name = name, Handle = ++s_NextHandle, BuildIndex = buildIndex };
            s_ByHandle[d.Handle] = d;
            return d;
        }

        internal static SceneData SceneForNewObject()
        {
            if (s_Building.Count > 0)
            {
                return s_Building.Peek();
            }
            return s_Active;
        }

        internal static void MoveToDontDestroyOnLoad(GameObject root)
        {
            if (s_DontDestroy == null)
            {
                s_DontDestroy = NewScene("DontDestroyOnLoad", -1);
                s_DontDestroy.IsLoaded = true;
            }
            root.m_Scene = s_DontDestroy;
        }

        internal static void Reset()
        {
            s_Registered.Clear();
            s_ByHandle.Clear();
            s_Scenes.Clear();
            s_Building.Clear();
            s_Pending.Clear();
            s_DontDestroy = null;
            sceneLoaded = null;
            sceneUnloaded = null;
            activeSceneChanged = null;
            // A new run starts in an empty, untitled scene until the host loads its first scene.
            s_Active = NewScene("Untitled", -1);
            s_Active.IsLoaded = true;
            s_Scenes.Add(s_Active);
        }

        // ---- Queries ----

        public static int sceneCountInBuildSettings
        {
            get { return s_Registered.Count; }
        }

        public static Scene GetActiveScene()
        {
            return s_Active == null ? default(Scene) : s_Active.AsScene();
        }

        public static bool SetActiveScene(Scene scene)
        {
            SceneData d = scene.Data;
            if (d == null || !d.IsLoaded || d == s_DontDestroy)
            {
                throw new ArgumentException("SceneManager.SetActiveScene failed; scene '" + scene.name + "' is not loaded and therefore cannot be set active");
            }
            SetActive(d);
            return true;
        }

        static void SetActive(SceneData d)
        {
            if (d == s_Active)
            {
                return;
            }
            SceneData previous = s_Active;
            s_Active = d;
            Console.Out.WriteLine("[Scene] active " + d.Name);
            UnityAction<Scene, Scene> cb = activeSceneChanged;
            if (cb != null)
            {
                Call(() => cb(previous == null ? default(Scene) : previous.AsScene(), d.AsScene()));
            }
        }

        public static Scene GetSceneByName(string name)
        {
            foreach (SceneData s in s_Scenes)
            {
                if (string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase) || s.Path == name)
                {
                    return s.AsScene();
                }
            }
            return default(Scene);
        }

        // ---- Loading ----

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return Queue(sceneName, -1, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            return Queue(sceneName, -1, mode);
        }

        static AsyncOperation Queue(string name, int buildIndex, LoadSceneMode mode)
        {
            if (name == null)
            {
                name = RegisteredName(buildIndex);
                if (name == null)
                {
                    Debug.LogError("Scene with build index: " + buildIndex + " couldn't be loaded because it has not been added to the build settings.");
                    return null;
                }
            }
            else
            {
                int index = RegisteredIndex(name);
                if (index >= 0)
                {
                    buildIndex = index;
                    name = s_Registered[index].Key;
                }
            }
            // A name that was never registered still gives a new empty scene that loads on a later
            // frame, unlike Unity, which logs an error and returns null.
            SceneData d = NewScene(name, buildIndex);
            s_Scenes.Add(d);
            AsyncOperation op = new AsyncOperation();
            s_Pending.Add(new PendingOp { Scene = d, Mode = mode, Operation = op, QueuedFrame = Time.frameCount });
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            return QueueUnload(GetSceneByName(sceneName).Data, sceneName);
        }

        static AsyncOperation QueueUnload(SceneData d, string label)
        {
            if (d == null || d.IsUnloaded || !s_Scenes.Contains(d))
            {
                throw new ArgumentException("Scene to unload is invalid: " + label);
            }
            if (s_Scenes.Count <= 1)
            {
                Debug.LogError("Unloading the last loaded scene " + d.Name + ", is not supported. Please use SceneManager.LoadScene()/EditorSceneManager.OpenScene() to switch to another scene.");
                return null;
            }
            AsyncOperation op = new AsyncOperation();
            s_Pending.Add(new PendingOp { Unload = true, Scene = d, Operation = op, QueuedFrame = Time.frameCount });
            return op;
        }

        // Called by EngineHost at the start of each frame: runs the loads and unloads asked for on earlier frames.
        internal static void ProcessPendingOperations()
        {
            if (s_Pending.Count == 0)
            {
                return;
            }
            foreach (PendingOp p in s_Pending.ToArray())
            {
                if (p.QueuedFrame >= Time.frameCount)
                {
                    continue;
                }
                if (p.Unload)
                {
                    s_Pending.Remove(p);
                    if (!p.Scene.IsUnloaded)
                    {
                        UnloadNow(p.Scene);
                    }
                    p.Operation.EngineComplete();
                    continue;
                }
                if (!p.Operation.allowSceneActivation)
                {
                    p.Operation.m_Progress = 0.9f;
                    // An operation held here does not stop later queued loads and unloads from
                    // finishing, unlike Unity, where a load with allowSceneActivation false holds
                    // back the operations queued after it.
                    continue;
                }
                s_Pending.Remove(p);
                if (p.Scene.IsUnloaded)
                {
                    p.Operation.EngineComplete();
                    continue;
                }
                LoadNow(p.Scene, p.Mode);
                p.Operation.EngineComplete();
            }
        }

        // Builds a registered scene right away and makes it the only (Single) scene; for hosts launching their first scene.
        internal static Scene LoadImmediately(string name, LoadSceneMode mode)
        {
            int index = RegisteredIndex(name);
            SceneData d = NewScene(index >= 0 ? s_Registered[index].Key : name, index);
            s_Scenes.Add(d);
            LoadNow(d, mode);
            return d.AsScene();
        }

        static void LoadNow(SceneData d, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData old in s_Scenes.ToArray())
                {
                    if (old != d && !old.IsUnloaded)
                    {
                        UnloadNow(old, false);
                    }
                }
            }
            Action build = null;
            int index = RegisteredIndex(d.Name);
            if (index >= 0)
            {
                build = s_Registered[index].Value;
            }
            EngineHost.BeginDefer();
            s_Building.Push(d);
            try
            {
                if (build != null)
                {
                    build();
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                s_Building.Pop();
                d.IsLoaded = true;
            }
            SceneData previous = s_Active;
            bool activate = mode == LoadSceneMode.Single || s_Active == null || s_Active.IsUnloaded;
            if (activate)
            {
                s_Active = d;
                Time.MarkLevelLoaded();
            }
            EngineHost.EndDefer();
            Console.Out.WriteLine("[Scene] loaded " + d.Name + " (" + mode + ")");
            if (activate && previous != d)
            {
                Console.Out.WriteLine("[Scene] active " + d.Name);
                UnityAction<Scene, Scene> changed = activeSceneChanged;
                if (changed != null)
                {
                    Call(() => changed(previous == null ? default(Scene) : previous.AsScene(), d.AsScene()));
                }
            }
            UnityAction<Scene, LoadSceneMode> loaded = sceneLoaded;
            if (loaded != null)
            {
                Call(() => loaded(d.AsScene(), mode));
            }
        }

        static void UnloadNow(SceneData d)
        {
            UnloadNow(d, true);
        }

        static void UnloadNow(SceneData d, bool pickNewActive)
        {
            foreach (GameObject root in EngineHost.RootsOf(d))
            {
                EngineHost.DestroyNow(root);
            }
            d.IsLoaded = false;
            d.IsUnloaded = true;
            s_Scenes.Remove(d);
            foreach (PendingOp p in s_Pending.ToArray())
            {
                if (p.Scene == d && !p.Unload)
                {
                    s_Pending.Remove(p);
                }
            }
            Console.Out.WriteLine("[Scene] unloaded " + d.Name);
            if (d == s_Active)
            {
                s_Active = null;
                if (pickNewActive)
                {
                    foreach (SceneData s in s_Scenes)
                    {
                        if (s.IsLoaded)
                        {
                            SetActive(s);
                            break;
                        }
                    }
                }
            }
            UnityAction<Scene> cb = sceneUnloaded;
            if (cb != null)
            {
                Call(() => cb(d.AsScene()));
            }
        }

        static void Call(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
