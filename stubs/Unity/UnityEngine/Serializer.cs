// Stand-in for Unity's serializer: blank placeholders for fields that no scene fills, and the deep copy behind Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Serializer
    {
        static readonly Assembly engine = typeof(Object).Assembly;
        static readonly object skip = new object();
        static readonly Dictionary<Type, FieldInfo[]> serialized = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, FieldInfo[]> copied = new Dictionary<Type, FieldInfo[]>();
        const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// Gives every serialized field of an Object type left null a blank placeholder, and every null
        /// list or array an empty one. A placeholder script is filled in turn; each script type is made
        /// once per fill, so a field of a type already being filled gets that same instance.
        /// </summary>
        internal static void Fill(Component c)
        {
            Fill(c, new Dictionary<Type, Component>());
        }

        static void Fill(Component c, Dictionary<Type, Component> made)
        {
            made[c.GetType()] = c;
            foreach (var f in Serialized(c.GetType()))
            {
                if (f.GetValue(c) != null)
                    continue;
                var value = Blank(f.FieldType, f.Name, made);
                if (value != null)
                    f.SetValue(c, value);
            }
        }

        /// <summary>
        /// Unity leaves an unassigned Object reference field null, but here it gets a fresh
        /// placeholder. A field whose type is a [Serializable] class stays null here, whereas
        /// Unity's serializer gives it a new instance.
        /// </summary>
        static object Blank(Type type, string name, Dictionary<Type, Component> made)
        {
            if (type.IsArray)
                return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                return Activator.CreateInstance(type);
            if (!typeof(Object).IsAssignableFrom(type) || type.IsAbstract)
                return null;
            if (type == typeof(GameObject))
                return new GameObject(name, true);
            if (!typeof(Component).IsAssignableFrom(type))
            {
                var asset = (Object)Activator.CreateInstance(type, true);
                asset.nameValue = name;
                return asset;
            }
            Component c;
            if (made.TryGetValue(type, out c))
                return c;
            c = new GameObject(name, true).Add(type);
            if (type.Assembly != engine)
                Fill(c, made);
            return c;
        }

        /// <summary>
        /// The fields Unity serializes: public or [SerializeField], not static, readonly or [NonSerialized].
        /// </summary>
        static FieldInfo[] Serialized(Type type)
        {
            FieldInfo[] fields;
            if (serialized.TryGetValue(type, out fields))
                return fields;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object) && t.Assembly != engine; t = t.BaseType)
                foreach (var f in t.GetFields(Declared))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false))
                        list.Add(f);
            return serialized[type] = list.ToArray();
        }

        /// <summary>
        /// What a copy takes over: the serialized fields of the game's classes and all the state of the
        /// engine's own, apart from the object model's bookkeeping.
        /// </summary>
        static FieldInfo[] Copied(Type type)
        {
            FieldInfo[] fields;
            if (copied.TryGetValue(type, out fields))
                return fields;
            var list = new List<FieldInfo>(Serialized(type));
            for (var t = type; t != typeof(Object); t = t.BaseType)
                if (t.Assembly == engine && t != typeof(Component) && t != typeof(MonoBehaviour) && t != typeof(Transform))
                    list.AddRange(t.GetFields(Declared));
            return copied[type] = list.ToArray();
        }

        /// <summary>
        /// Instantiate: copies a GameObject (or a component's GameObject) with its children and
        /// components; references inside the copied tree point at the copies. The copy is woken
        /// (Awake, OnEnable) when it is live.
        /// </summary>
        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            var source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                var asset = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, asset, new Dictionary<Object, Object>());
                asset.nameValue = original.nameValue + "(Clone)";
                return asset;
            }
            var map = new Dictionary<Object, Object>();
            var pairs = new List<Component>();
            var copy = CloneObject(source, map, pairs);
            copy.nameValue = source.nameValue + "(Clone)";
            if (source.blank && source.hidden)
                copy.activeSelfValue = true;
            foreach (var c in pairs)
                CopyFields(c, (Component)map[c], map);
            var t = copy.transform;
            t.localPosition = source.transform.position;
            t.localRotation = source.transform.rotation;
            if (parent != null)
            {
                if (!worldPositionStays)
                {
                    t.localPosition = source.transform.localPosition;
                    t.localRotation = source.transform.localRotation;
                }
                t.Attach(parent, worldPositionStays);
            }
            if (position.HasValue)
            {
                t.position = position.Value;
                t.rotation = rotation.Value;
            }
            EngineLoop.SyncTree(copy);
            return map[original];
        }

        static GameObject CloneObject(GameObject source, Dictionary<Object, Object> map, List<Component> pairs)
        {
            var copy = new GameObject(source.nameValue, false);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.activeSelfValue = source.activeSelfValue;
            copy.blank = source.blank;
            map[source] = copy;
            foreach (var c in source.components)
            {
                var twin = copy.Add(c.GetType());
                map[c] = twin;
                pairs.Add(c);
            }
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (var child in source.transform.children)
                CloneObject(child.gameObject, map, pairs).transform.Attach(copy.transform, false);
            return copy;
        }

        static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            foreach (var f in source is Object ? Copied(source.GetType()) : Serialized(source.GetType()))
            {
                var value = Copy(f.GetValue(source), map, 0);
                if (value != skip)
                    f.SetValue(target, value);
            }
        }

        /// <summary>
        /// Objects are remapped into the copy, lists, arrays and [Serializable] classes copied deeply;
        /// anything Unity would not serialize keeps the new object's own value.
        /// </summary>
        static object Copy(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null)
                return null;
            if (value is Object o)
            {
                Object twin;
                return map.TryGetValue(o, out twin) ? twin : o;
            }
            var type = value.GetType();
            // Structs are returned as they are, so a list or array inside a struct is shared by
            // the original and the copy, whereas Unity's copy gets its own.
            if (type.IsValueType || value is string)
                return value;
            // Beyond depth 7 the field keeps the new object's own value, whereas Unity's
            // serializer allows nesting up to ten levels deep.
            if (depth > 7)
                return skip;
            if (value is Array array)
            {
                var result = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    var item = Copy(array.GetValue(i), map, depth + 1);
                    if (item == skip)
                        return skip;
                    result.SetValue(item, i);
                }
                return result;
            }
            // Nested collections such as a list of lists are copied in full here, whereas Unity
            // does not serialize them, so its copy would leave them out.
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var result = (IList)Activator.CreateInstance(type);
                foreach (var element in (IList)value)
                {
                    var item = Copy(element, map, depth + 1);
                    if (item == skip)
                        return skip;
                    result.Add(item);
                }
                return result;
            }
            if (!type.IsDefined(typeof(SerializableAttribute), false) || type.Assembly == typeof(object).Assembly || value is Delegate)
                return skip;
            var copy = RuntimeHelpers.GetUninitializedObject(type);
            foreach (var f in Serialized(type))
            {
                var item = Copy(f.GetValue(value), map, depth + 1);
                if (item != skip)
                    f.SetValue(copy, item);
            }
            return copy;
        }
    }
}
