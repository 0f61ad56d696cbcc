// Part of the engine stand-in (UnityEngine): Instantiate's deep copy of a GameObject hierarchy and of serialized fields,
// with references into the copied hierarchy remapped to the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

// Unity's serialization rules are read from the same metadata flags ([Serializable], [NonSerialized]).
#pragma warning disable SYSLIB0050

namespace UnityEngine
{
    /// <summary>
    /// For a GameObject, or a component's GameObject, Instantiate builds the whole tree of objects,
    /// transforms and components inside EngineHost's defer bracket, recording each source-to-copy
    /// pair in a reference map. It then copies the fields of every non-Transform component, so
    /// references into the tree resolve to the copies. ScriptableObjects get a fresh instance with
    /// copied fields and are registered and woken. Any other object is memberwise cloned, and its
    /// collections and sub-objects are then copied. The fields to copy are cached per type.
    /// CloneValue reuses copies already in the map, so shared and cyclic references stay shared.
    /// </summary>
    internal static class ObjectCloner
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        const int MaxDepth = 10;

        static readonly Assembly s_EngineAssembly = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> s_FieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if ((object)original == null || original.m_Destroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject srcGo = original as GameObject;
            Component srcComp = original as Component;
            if ((object)srcComp != null)
            {
                srcGo = srcComp.gameObject;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if ((object)srcGo != null)
            {
                GameObject copy;
                EngineHost.BeginDefer();
                try
                {
                    copy = CloneHierarchy(srcGo, map, parent, worldSpace, position, rotation);
                }
                finally
                {
                    EngineHost.EndDefer();
                }
                return (object)srcComp != null ? (Object)map[srcComp] : copy;
            }
            ScriptableObject so = original as ScriptableObject;
            if ((object)so != null)
            {
                ScriptableObject copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                map[so] = copy;
                CopyFields(so, copy, map, 0);
                copy.name = so.name + "(Clone)";
                copy.hideFlags = so.hideFlags;
                EngineHost.RegisterScriptableObject(copy);
                EngineHost.WakeScriptableObject(copy);
                return copy;
            }
            Object clone = original.EngineMemberwiseClone();
            map[original] = clone;
            DeepenFields(clone, map);
            clone.name = original.name + "(Clone)";
            return clone;
        }

        static GameObject CloneHierarchy(GameObject src, Dictionary<object, object> map, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            GameObject copy = CloneTree(src, map);
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            foreach (KeyValuePair<object, object> kv in map)
            {
                Component a = kv.Key as Component;
                if ((object)a != null && !(a is Transform))
                {
                    pairs.Add(new KeyValuePair<Component, Component>(a, (Component)kv.Value));
                }
            }
            foreach (KeyValuePair<Component, Component> p in pairs)
            {
                CopyFields(p.Key, p.Value, map, 0);
            }
            copy.name = src.name + "(Clone)";

            Transform t = copy.m_Transform;
            Transform st = src.m_Transform;
            if (position.HasValue)
            {
                t.m_LocalPosition = position.Value;
                t.m_LocalRotation = rotation.HasValue ? rotation.Value : Quaternion.identity;
                t.m_LocalScale = st.m_LocalScale;
                if ((object)parent != null)
                {
                    t.SetParent(parent, true);
                }
            }
            else if ((object)parent != null && !worldSpace)
            {
                t.SetParent(parent, false);
            }
            else
            {
                t.m_LocalPosition = st.position;
                t.m_LocalRotation = st.rotation;
                t.m_LocalScale = st.lossyScale;
                if ((object)parent != null)
                {
                    t.SetParent(parent, true);
                }
            }
            EngineHost.RefreshHierarchy(copy);
            return copy;
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            bool rect = src.m_Transform is RectTransform;
            GameObject go = rect ? new GameObject(src.name, typeof(RectTransform)) : new GameObject(src.name);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.tag = src.tag;
            go.layer = src.layer;
            go.isStatic = src.isStatic;
            go.hideFlags = src.hideFlags;
            map[src] = go;
            Transform t = go.m_Transform;
            Transform st = src.m_Transform;
            map[st] = t;
            t.m_LocalPosition = st.m_LocalPosition;
            t.m_LocalRotation = st.m_LocalRotation;
            t.m_LocalScale = st.m_LocalScale;
            if (rect)
            {
                ((RectTransform)t).EngineCopyRect((RectTransform)st);
            }
            foreach (Component c in src.m_Components)
            {
                if (c.m_Destroyed || c is Transform)
                {
                    continue;
                }
                Component dc = EngineHost.CreateComponent(go, c.GetType());
                go.m_Components.Add(dc);
                dc.hideFlags = c.hideFlags;
                Behaviour b = c as Behaviour;
                if ((object)b != null)
                {
                    ((Behaviour)dc).m_Enabled = b.m_Enabled;
                }
                map[c] = dc;
            }
            foreach (Transform child in st.m_Children)
            {
                if (child.m_Destroyed)
                {
                    continue;
                }
                GameObject cc = CloneTree(child.m_GameObject, map);
                cc.m_Transform.m_Parent = t;
                t.m_Children.Add(cc.m_Transform);
            }
            return go;
        }

        // ---- Field copying ----

        static bool IsEngineBase(Type t)
        {
            return t == null || t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
                || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(Transform)
                || t == typeof(RectTransform) || t == typeof(GameObject) || t == typeof(ValueType);
        }

        static bool IsStandIn(Type t)
        {
            return t.Assembly == s_EngineAssembly;
        }

        // The fields Instantiate copies: Unity's serialized fields for the game's types; every non-delegate field for the
        // stand-ins' own types (the engine copies its built-in components whole).
        static FieldInfo[] FieldsToCopy(Type type)
        {
            FieldInfo[] result;
            if (s_FieldCache.TryGetValue(type, out result))
            {
                return result;
            }
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; !IsEngineBase(t); t = t.BaseType)
            {
                bool standIn = IsStandIn(t);
                foreach (FieldInfo f in t.GetFields(Flags))
                {
                    if (f.IsLiteral || f.IsStatic)
                    {
                        continue;
                    }
                    if (standIn)
                    {
                        if (!IsDelegateLike(f.FieldType))
                        {
                            list.Add(f);
                        }
                        continue;
                    }
                    if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0)
                    {
                        continue;
                    }
                    if (!f.IsPublic && !Attribute.IsDefined(f, typeof(SerializeField)))
                    {
                        continue;
                    }
                    if (IsSerializable(f.FieldType, 0))
                    {
                        list.Add(f);
                    }
                }
            }
            result = list.ToArray();
            s_FieldCache[type] = result;
            return result;
        }

        // As the engine's serializer does for a new component or asset of the game's own types: a serialized
        // field left null gets an empty array or list, an empty string, or a new instance of its [Serializable] class.
        internal static void FillSerializedDefaults(object obj, int depth = 0)
        {
            if (depth > 6)
            {
                return;
            }
            foreach (FieldInfo f in FieldsToCopy(obj.GetType()))
            {
                Type t = f.FieldType;
                if (IsStandIn(f.DeclaringType) || f.GetValue(obj) != null || typeof(Object).IsAssignableFrom(t) || t.IsValueType)
                {
                    continue;
                }
                object value = null;
                if (t == typeof(string))
                {
                    value = string.Empty;
                }
                else if (t.IsArray)
                {
                    value = Array.CreateInstance(t.GetElementType(), 0);
                }
                else if (ElementType(t) != null || (IsUserSerializable(t) && t.GetConstructor(Type.EmptyTypes) != null))
                {
                    value = Activator.CreateInstance(t);
                    if (ElementType(t) == null)
                    {
                        FillSerializedDefaults(value, depth + 1);
                    }
                }
                if (value != null)
                {
                    f.SetValue(obj, value);
                }
            }
        }

        static bool IsDelegateLike(Type t)
        {
            if (typeof(Delegate).IsAssignableFrom(t))
            {
                return true;
            }
            Type e = ElementType(t);
            return e != null && typeof(Delegate).IsAssignableFrom(e);
        }

        static Type ElementType(Type t)
        {
            if (t.IsArray)
            {
                return t.GetElementType();
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return t.GetGenericArguments()[0];
            }
            return null;
        }

        static bool IsSerializable(Type t, int depth)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string))
            {
                return true;
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsPointer || t.IsInterface || t.IsAbstract)
            {
                return false;
            }
            Type e = ElementType(t);
            if (e != null)
            {
                if (t.IsArray && t.GetArrayRank() != 1)
                {
                    return false;
                }
                return depth == 0 && ElementType(e) == null && IsSerializable(e, depth + 1);
            }
            if (IsStandIn(t))
            {
                return true;
            }
            if (t.IsGenericType && !t.IsValueType && t.GetGenericTypeDefinition().Namespace == "System.Collections.Generic")
            {
                return false;
            }
            return IsUserSerializable(t);
        }

        static bool IsUserSerializable(Type t)
        {
            return (t.Attributes & TypeAttributes.Serializable) != 0 && (t.Namespace == null || !t.Namespace.StartsWith("System", StringComparison.Ordinal));
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in FieldsToCopy(src.GetType()))
            {
                f.SetValue(dst, CloneValue(f.GetValue(src), f.FieldType, map, depth + 1));
            }
        }

        // After a memberwise copy, gives the copy its own collections and serializable sub-objects.
        static void DeepenFields(object obj, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in FieldsToCopy(obj.GetType()))
            {
                f.SetValue(obj, CloneValue(f.GetValue(obj), f.FieldType, map, 1));
            }
        }

        static object CloneValue(object value, Type declared, Dictionary<object, object> map, int depth)
        {
            if (value == null)
            {
                return null;
            }
            Object uo = value as Object;
            if ((object)uo != null)
            {
                object mapped;
                return map.TryGetValue(uo, out mapped) ? mapped : uo;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || value is Delegate)
            {
                return value;
            }
            if (depth > MaxDepth)
            {
                return t.IsValueType ? value : null;
            }
            if (t.IsValueType)
            {
                // `value` is a boxed copy already; give its reference-typed fields their own copies.
                foreach (FieldInfo f in FieldsToCopy(t))
                {
                    object fv = f.GetValue(value);
                    if (fv != null && !fv.GetType().IsValueType)
                    {
                        f.SetValue(value, CloneValue(fv, f.FieldType, map, depth + 1));
                    }
                }
                return value;
            }
            object existing;
            if (map.TryGetValue(value, out existing))
            {
                return existing;
            }
            Array array = value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                map[value] = copy;
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CloneValue(array.GetValue(i), t.GetElementType(), map, depth + 1), i);
                }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList src = (IList)value;
                IList copy = (IList)Activator.CreateInstance(t, src.Count);
                map[value] = copy;
                Type e = t.GetGenericArguments()[0];
                foreach (object item in src)
                {
                    copy.Add(CloneValue(item, e, map, depth + 1));
                }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                IDictionary src = (IDictionary)value;
                IDictionary copy = (IDictionary)Activator.CreateInstance(t);
                map[value] = copy;
                foreach (DictionaryEntry de in src)
                {
                    copy[de.Key] = CloneValue(de.Value, typeof(object), map, depth + 1);
                }
                return copy;
            }
            if (IsStandIn(t) || IsUserSerializable(t))
            {
                object copy = NewInstance(t);
                map[value] = copy;
                CopyFields(value, copy, map, depth);
                return copy;
            }
            return value;
        }

        static object NewInstance(Type t)
        {
            ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (ctor != null)
            {
                try
                {
                    return ctor.Invoke(null);
                }
                catch (TargetInvocationException)
                {
                }
            }
            return RuntimeHelpers.GetUninitializedObject(t);
        }
    }
}
