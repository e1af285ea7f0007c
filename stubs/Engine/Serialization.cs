// Stand-in for the Unity serializer: its field rules, Instantiate's cloning, JsonUtility (the JSON
// itself through Newtonsoft.Json) and PlayerPrefs kept in a file under Application.persistentDataPath.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    internal static class Serialization
    {
        private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        /// <summary>Public or [SerializeField] instance fields of a serializable type, base classes included.</summary>
        public static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var cached)) return cached;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute))
                        && IsSerializable(f.FieldType))
                    {
                        list.Add(f);
                    }
                }
            }
            return fieldCache[type] = list.ToArray();
        }

        public static bool IsSerializable(Type t)
        {
            // Nested containers such as a list of lists pass this check, though Unity's serializer
            // does not store arrays or lists whose elements are themselves arrays or lists.
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsPlainClass(t)
                || (t.IsValueType && t.Namespace == "UnityEngine");
        }

        /// <summary>A [Serializable] class or struct that is not an engine object: copied by value.</summary>
        public static bool IsPlainClass(Type t)
            => t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t) && !t.IsPrimitive && !t.IsEnum
               && t != typeof(string) && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && !typeof(IList).IsAssignableFrom(t);

        public static object New(Type t)
            => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true)
                : RuntimeHelpers.GetUninitializedObject(t);

        /// <summary>Serialized fields left null get empty values, as after Unity's deserialization.</summary>
        public static void FillDefaults(object obj, int depth = 0)
        {
            // Nesting stops below depth 7, while Unity's serializer allows ten levels before it
            // stops.
            if (depth > 7) return;
            foreach (var f in Fields(obj.GetType()))
            {
                var t = f.FieldType;
                var value = f.GetValue(obj);
                if (value == null)
                {
                    if (t == typeof(string)) value = "";
                    else if (t.IsArray) value = Array.CreateInstance(t.GetElementType(), 0);
                    else if (t.IsGenericType || IsPlainClass(t)) value = New(t);
                    else continue;
                    f.SetValue(obj, value);
                }
                if (IsPlainClass(t) && !t.IsValueType) FillDefaults(value, depth + 1);
                else if (value is IList list && !(value is Array))
                {
                    foreach (var item in list)
                    {
                        if (item != null && IsPlainClass(item.GetType()) && !item.GetType().IsValueType) FillDefaults(item, depth + 1);
                    }
                }
            }
        }
    }

    /// <summary>Instantiate: the hierarchy is cloned as the serializer does, references inside it remapped.</summary>
    internal static class Cloner
    {
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original is Component comp ? comp.gameObject : original as GameObject;
            // Only GameObjects and components can be copied, whereas Unity's Instantiate also
            // clones other objects such as ScriptableObjects.
            if (source == null) throw new ArgumentException("Instantiate supports GameObjects and components");
            var map = new Dictionary<Object, Object>();
            var rootClone = CloneTree(source, map);
            foreach (var pair in map.ToArray())
            {
                if (pair.Key is Transform t)
                {
                    var ct = (Transform)pair.Value;
                    ct.localPositionValue = t.localPositionValue;
                    ct.localRotationValue = t.localRotationValue;
                    ct.localScaleValue = t.localScaleValue;
                    if (t is RectTransform) CopyFields(t, ct, map);
                }
                else if (pair.Key is Component)
                {
                    CopyFields(pair.Key, pair.Value, map);
                    Serialization.FillDefaults(pair.Value);
                }
            }
            rootClone.transform.parentValue = parent;
            parent?.children.Add(rootClone.transform);
            Register(rootClone);
            EngineLoop.ActivationChanged(rootClone, false);
            return (T)map[original];
        }

        private static void Register(GameObject go)
        {
            EngineLoop.Objects.Add(go);
            foreach (Transform child in go.transform) Register(child.gameObject);
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            // The clone keeps the source's name, whereas Unity appends "(Clone)" to the root's
            // name.
            var clone = new GameObject(source.name, source.transform is RectTransform, false);
            clone.active = source.active;
            map[source] = clone;
            map[source.transform] = clone.transform;
            foreach (var c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.gameObject = clone;
                cc.name = source.name;
                clone.components.Add(cc);
                map[c] = cc;
            }
            foreach (var child in source.transform.children)
            {
                if (child.gameObject.destroyed) continue;
                var cc = CloneTree(child.gameObject, map);
                cc.transform.parentValue = clone.transform;
                clone.transform.children.Add(cc.transform);
            }
            return clone;
        }

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (var f in Serialization.Fields(from.GetType()))
            {
                f.SetValue(to, Copy(f.GetValue(from), f.FieldType, map));
            }
        }

        private static object Copy(object value, Type type, Dictionary<Object, Object> map)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(Copy(array.GetValue(i), type.GetElementType(), map), i);
                return copy;
            }
            if (value is IList list)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                var itemType = type.GetGenericArguments()[0];
                foreach (var item in list) copy.Add(Copy(item, itemType, map));
                return copy;
            }
            if (Serialization.IsPlainClass(value.GetType()))
            {
                var copy = Serialization.New(value.GetType());
                CopyFields(value, copy, map);
                return copy;
            }
            return value;
        }
    }

    public static partial class JsonUtility
    {
        private class UnityContractResolver : DefaultContractResolver
        {
            protected override JsonContract CreateContract(Type objectType)
            {
                if ((Serialization.IsPlainClass(objectType) || (objectType.IsValueType && objectType.Namespace == "UnityEngine" && !objectType.IsEnum)) && !objectType.IsArray)
                {
                    var contract = CreateObjectContract(objectType);
                    contract.DefaultCreator = () => Serialization.New(objectType);
                    return contract;
                }
                return base.CreateContract(objectType);
            }

            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
                => Serialization.Fields(objectType).Where(f => !typeof(Object).IsAssignableFrom(f.FieldType)).Cast<MemberInfo>().ToList();

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }
        }

        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityContractResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        public static string ToJson(object obj, bool prettyPrint = false)
            => JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);

        /// <summary>
        /// Newtonsoft reads any JSON, top-level arrays and primitives included, whereas Unity's
        /// FromJson accepts only an object for a plain class or struct.
        /// </summary>
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, settings);
    }

    public static partial class PlayerPrefs
    {
        private static Dictionary<string, string> values;
        private static string loadedFrom;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(FilePath)
                        ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetString(string key, string value) => Values[key] = value;

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented));
        }
    }
}
