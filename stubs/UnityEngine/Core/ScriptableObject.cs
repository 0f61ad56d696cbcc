// Stand-in for the Unity engine's ScriptableObject (UnityEngine): CreateInstance sends Awake and OnEnable.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            ObjectCloner.FillSerializedDefaults(so);
            EngineHost.RegisterScriptableObject(so);
            EngineHost.WakeScriptableObject(so);
            return so;
        }
    }
}
