// Part of the engine stand-in's message loop (UnityEngine): finds and calls Unity messages by name through reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class EngineMessages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static readonly Dictionary<(Type, string), MethodInfo[]> s_Cache = new Dictionary<(Type, string), MethodInfo[]>();
        static readonly Dictionary<Type, MethodInfo> s_RenderImage = new Dictionary<Type, MethodInfo>();

        static bool IsEngineBase(Type t)
        {
            return t == null || t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component)
                || t == typeof(ScriptableObject) || t == typeof(Object) || t == typeof(object);
        }

        // All methods named `name` with at most one parameter, most derived first.
        static MethodInfo[] Candidates(Type type, string name)
        {
            MethodInfo[] result;
            if (s_Cache.TryGetValue((type, name), out result))
            {
                return result;
            }
            List<MethodInfo> list = new List<MethodInfo>();
            for (Type t = type; !IsEngineBase(t); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Flags))
                {
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
                    {
                        list.Add(m);
                    }
                }
            }
            result = list.ToArray();
            s_Cache[(type, name)] = result;
            return result;
        }

        internal static MethodInfo FindParameterless(Type type, string name)
        {
            foreach (MethodInfo m in Candidates(type, name))
            {
                if (m.GetParameters().Length == 0)
                {
                    return m;
                }
            }
            return null;
        }

        // OnRenderImage(RenderTexture source, RenderTexture destination), the camera pass's two-parameter message.
        internal static MethodInfo FindRenderImage(Type type)
        {
            MethodInfo m;
            if (!s_RenderImage.TryGetValue(type, out m))
            {
                for (Type t = type; m == null && !IsEngineBase(t); t = t.BaseType)
                {
                    m = t.GetMethod("OnRenderImage", Flags, null, new[] { typeof(RenderTexture), typeof(RenderTexture) }, null);
                }
                s_RenderImage[type] = m;
            }
            return m;
        }

        internal static bool HasMethod(Type type, string name)
        {
            return Candidates(type, name).Length > 0;
        }

        static MethodInfo Pick(Type type, string name, object arg, bool hasArg, out object[] args)
        {
            MethodInfo[] candidates = Candidates(type, name);
            args = null;
            if (hasArg)
            {
                foreach (MethodInfo m in candidates)
                {
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg)))
                    {
                        args = new object[] { arg };
                        return m;
                    }
                }
            }
            foreach (MethodInfo m in candidates)
            {
                if (m.GetParameters().Length == 0)
                {
                    args = new object[0];
                    return m;
                }
            }
            foreach (MethodInfo m in candidates)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 1 && arg == null)
                {
                    Type pt = ps[0].ParameterType;
                    args = new object[] { pt.IsValueType ? Activator.CreateInstance(pt) : null };
                    return m;
                }
            }
            return null;
        }

        // Calls a method on a MonoBehaviour by name (Invoke, StartCoroutine(string)). Answers false when there is none.
        internal static bool TryCall(Object target, string name, object arg, bool hasArg, out object result, bool startCoroutines)
        {
            result = null;
            object[] args;
            MethodInfo m = Pick(target.GetType(), name, arg, hasArg, out args);
            if (m == null)
            {
                return false;
            }
            result = Invoke(target, m, args, startCoroutines);
            return true;
        }

        // Calls a parameterless message (Awake, Update...). A message returning IEnumerator runs as a coroutine.
        internal static void Call(Object target, MethodInfo m)
        {
            if (m == null)
            {
                return;
            }
            Invoke(target, m, null, true);
        }

        internal static void Call(Object target, MethodInfo m, RenderTexture source, RenderTexture destination)
        {
            Invoke(target, m, new object[] { source, destination }, false);
        }

        internal static void Call(Object target, string name)
        {
            Call(target, FindParameterless(target.GetType(), name));
        }

        static object Invoke(Object target, MethodInfo m, object[] args, bool startCoroutines)
        {
            object result = null;
            try
            {
                result = m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, target);
                return null;
            }
            catch (Exception e)
            {
                Debug.LogException(e, target);
                return null;
            }
            if (startCoroutines && m.ReturnType == typeof(IEnumerator) && result is IEnumerator && target is MonoBehaviour)
            {
                MonoBehaviour mb = (MonoBehaviour)target;
                // An inactive or destroyed behaviour gets no coroutine here and nothing is logged,
                // unlike Unity, where StartCoroutine on an inactive object logs an error.
                if (!mb.m_Destroyed && mb.gameObject.activeInHierarchy)
                {
                    CoroutineRunner.Start(mb, (IEnumerator)result, m.Name);
                }
                return null;
            }
            return result;
        }

        // SendMessage: calls the method on every MonoBehaviour of the object. Answers whether any had it.
        internal static bool SendToObject(GameObject go, string name, object value)
        {
            bool received = false;
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if ((object)mb == null || mb.m_Destroyed)
                {
                    continue;
                }
                object[] args;
                MethodInfo m = Pick(mb.GetType(), name, value, true, out args);
                if (m == null)
                {
                    continue;
                }
                received = true;
                Invoke(mb, m, args, true);
            }
            return received;
        }
    }
}
