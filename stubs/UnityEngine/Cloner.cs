// Part of the engine stand-in: Instantiate, done as Unity's serializer does it. The hierarchy is copied
// with fresh components; serialized fields (public or [SerializeField], not readonly) are copied,
// references into the copied hierarchy point at the copy, [Serializable] classes, arrays and lists are
// copied deeply; what Unity does not serialize keeps the new instance's initial value.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Assembly _engine = typeof(Object).Assembly;

        public static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject go = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
            if (go == null)
            {
                Object copy = original.CloneShallow();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = null;
            EngineHost.Build(() =>
            {
                clone = CopyTree(go, map);
                clone.name = go.name + "(Clone)";
                if (position.HasValue) clone.transform.position = position.Value;
                if (rotation.HasValue) clone.transform.rotation = rotation.Value;
                foreach (KeyValuePair<Object, Object> kv in map)
                    if (kv.Key is Component && !(kv.Key is Transform)) CopyFields(kv.Key, kv.Value, kv.Key.GetType(), map, 0);
            });
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject dst = new GameObject(src.name);
            dst._activeSelf = src._activeSelf;
            dst.tag = src.tag;
            dst.layer = src.layer;
            dst.isStatic = src.isStatic;
            map[src] = dst;
            map[src.transform] = dst.transform;
            dst.transform.localPosition = src.transform.localPosition;
            dst.transform.localRotation = src.transform.localRotation;
            dst.transform.localScale = src.transform.localScale;
            foreach (Component c in src._components)
            {
                if (c is Transform || c._destroyed) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType());
                copy._gameObject = dst;
                if (c is Behaviour) ((Behaviour)copy)._enabled = ((Behaviour)c)._enabled;
                dst._components.Add(copy);
                map[c] = copy;
                EngineHost.ComponentAdded(copy);
            }
            foreach (Transform child in src.transform._children)
            {
                if (child._destroyed) continue;
                GameObject c = CopyTree(child.gameObject, map);
                c.transform._parent = dst.transform;
                dst.transform._children.Add(c.transform);
            }
            return dst;
        }

        /// <summary>
        /// What Unity's serializer gives a new script: serialized strings, arrays, lists and
        /// [Serializable] objects are never null.
        /// </summary>
        internal static void SerializedDefaults(object target, Type type, int depth)
        {
            if (depth > 7) return;
            for (Type t = type; t != null && !IsEngineBase(t) && t != typeof(object); t = t.BaseType)
            {
                if (t.Assembly == _engine) continue;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsLiteral || f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
                    if (f.GetValue(target) != null) continue;
                    Type ft = f.FieldType;
                    if (ft == typeof(string)) f.SetValue(target, "");
                    else if (ft.IsArray) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), new int[ft.GetArrayRank()]));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(ft));
                    else if (ft.IsClass && !typeof(Object).IsAssignableFrom(ft) && ft.IsDefined(typeof(SerializableAttribute), false)
                        && !typeof(Delegate).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
                    {
                        object value = Activator.CreateInstance(ft);
                        SerializedDefaults(value, ft, depth + 1);
                        f.SetValue(target, value);
                    }
                }
            }
        }

        static bool IsEngineBase(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform);
        }

        static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = type; t != null && !IsEngineBase(t) && t != typeof(object); t = t.BaseType)
            {
                bool stub = t.Assembly == _engine;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsLiteral) continue;
                    if (!stub && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))) continue;
                    object value;
                    if (Copy(f.GetValue(src), stub, map, depth, out value)) f.SetValue(dst, value);
                }
            }
        }

        static bool Copy(object v, bool stub, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = v;
            if (v == null) return true;
            Object o = v as Object;
            if (o != null) { Object m; if (map.TryGetValue(o, out m)) result = m; return true; }
            Type t = v.GetType();
            // Any struct is copied whole, private fields included, so a field whose struct type
            // lacks [Serializable] carries its value into the clone here, while Unity's serializer
            // leaves it at its default.
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return true;
            if (v is Delegate || depth > 8) return false;
            Array a = v as Array;
            if (a != null)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { object e; if (Copy(a.GetValue(i), stub, map, depth + 1, out e)) copy.SetValue(e, i); }
                result = copy;
                return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)v) { object e; copy.Add(Copy(item, stub, map, depth + 1, out e) ? e : null); }
                result = copy;
                return true;
            }
            if (stub && v is IDictionary)
            {
                IDictionary copy = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry kv in (IDictionary)v) { object e; copy[kv.Key] = Copy(kv.Value, stub, map, depth + 1, out e) ? e : null; }
                result = copy;
                return true;
            }
            bool classStub = t.Assembly == _engine;
            // The copy takes the value's runtime type, so a subclass held in a field declared as
            // its base class stays that subclass here, while Unity's serializer, without
            // [SerializeReference], rebuilds it as the declared type and drops the subclass's own
            // fields.
            if (t.IsDefined(typeof(SerializableAttribute), false) || classStub)
            {
                object copy = t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t, true)
                    : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(v, copy, t, map, depth + 1);
                result = copy;
                return true;
            }
            return false;
        }
    }
}
