// The host side of the engine stand-in (UnityEngine): scene registration, first scene, and input fed by the host.
using System;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        /// Says what a scene holds: `build` creates its GameObjects (they belong to that scene) whenever it is loaded.
        /// Registration order gives the build index. Unregistered names load as empty scenes.
        public static void RegisterScene(string name, Action build)
        {
            SceneManager.Register(name, build);
        }

        /// Builds the registered scene now, as the only loaded scene, and makes it active (how a player launches its
        /// first scene). Awake/OnEnable run when the builder returns; Start runs on the first Step.
        public static Scene LoadFirstScene(string name)
        {
            return SceneManager.LoadImmediately(name, LoadSceneMode.Single);
        }

        public static void SetKey(KeyCode key, bool down)
        {
            Input.SetKey(key, down);
        }

        public static void SetButton(string buttonName, bool down)
        {
            Input.SetButton(buttonName, down);
        }

        public static void SetAxis(string axisName, float value)
        {
            Input.SetAxis(axisName, value);
        }

        /// The names of the connected pads, as Input.GetJoystickNames reports them (none by default).
        public static void SetJoystickNames(params string[] names)
        {
            Input.SetJoystickNames(names);
        }

        public static void SetMouseButton(int button, bool down)
        {
            Input.SetKey(KeyCode.Mouse0 + button, down);
        }
    }
}
