// Stand-in for Unity's Instantiate: clones a whole hierarchy with its components, copying serialized fields (public or
// [SerializeField], not [NonSerialized]) and re-pointing references to objects inside the clone, then wakes the clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);

            EngineLoop.BeginDefer();
            copy.transform.SetParent(parent, false);
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            foreach (Transform t in copy.transform.SelfAndDescendants())
                foreach (Component c in t.gameObject.components)
                    if (!(c is Transform)) EngineLoop.ComponentAdded(c);
            EngineLoop.EndDefer();
            return original is GameObject ? copy : map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name + (map.Count == 0 ? "(Clone)" : ""), Resources.buildingAsset, false);
            copy.tag = source.tag;
            copy.active = source.activeSelf;
            map[source] = copy;
            foreach (Component c in source.components)
            {
                var componentCopy = (Component)Activator.CreateInstance(c.GetType(), true);
                componentCopy.gameObjectRef = copy;
                copy.components.Add(componentCopy);
                map[c] = componentCopy;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.parentRef = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        static readonly object Skip = new object();

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Component); t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour)) continue;
                // The engine stand-in's own types keep their whole state; game scripts keep what Unity serializes.
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.Name == "parentRef" || f.IsStatic) continue;
                    if (engine ? f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType) : !Serialized(f)) continue;
                    object value = CopyValue(f.GetValue(from), map);
                    if (value != Skip) f.SetValue(to, value);
                }
            }
        }

        internal static bool Serialized(FieldInfo f)
        {
            if (f.IsLiteral || f.IsStatic || f.GetCustomAttribute<System.NonSerializedAttribute>() != null) return false;
            if (typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            return f.IsPublic || f.GetCustomAttribute<SerializeField>() != null;
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object m) ? m : o;
                case string _: return value;
                case Delegate _: return value;
                case Array a:
                {
                    Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) { object v = CopyValue(a.GetValue(i), map); copy.SetValue(v == Skip ? a.GetValue(i) : v, i); }
                    return copy;
                }
                case IList list when value.GetType().IsGenericType:
                {
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) { object v = CopyValue(item, map); copy.Add(v == Skip ? item : v); }
                    return copy;
                }
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || type.IsValueType) return value;
            if ((type.Namespace ?? "").StartsWith("System")) return Skip;
            // A value of a class without [Serializable] is shared by reference with the clone in
            // this stub. Unity does not serialize such a field, so there the clone keeps its own
            // field initializer.
            if (type.GetCustomAttribute<SerializableAttribute>() == null) return value;
            // A [Serializable] class (UnityEvent, settings) is copied member by member.
            object clone = Activator.CreateInstance(type, true);
            // This stub copies every instance field of a [Serializable] class, including private
            // ones without [SerializeField], while Unity copies only the fields it serializes.
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.IsStatic ? Skip : CopyValue(f.GetValue(value), map);
                    if (v != Skip) f.SetValue(clone, v);
                }
            return clone;
        }
    }
}
