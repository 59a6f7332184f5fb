// Stand-in for Unity's UnityEngine.JsonUtility on Newtonsoft.Json, with Unity's serialization
// rules (public fields and [SerializeField] ones, inherited included, no properties, no
// [NonSerialized]); the same rules drive the field copy that Instantiate makes, which calls
// ISerializationCallbackReceiver around it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityContractResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            TypeNameHandling = TypeNameHandling.None,
            MaxDepth = 64
        };

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return "";
            }
            // Serialization runs through Newtonsoft, which does not call
            // ISerializationCallbackReceiver. So OnBeforeSerialize and OnAfterDeserialize run for
            // the Instantiate copy but not for ToJson, FromJson or FromJsonOverwrite, whereas
            // Unity's JsonUtility calls them.
            JsonSerializer serializer = JsonSerializer.Create(s_Settings);
            using (var sw = new StringWriter(System.Globalization.CultureInfo.InvariantCulture))
            using (var writer = new JsonTextWriter(sw))
            {
                writer.Formatting = prettyPrint ? Formatting.Indented : Formatting.None;
                writer.Indentation = 4;
                serializer.Serialize(writer, obj);
                writer.Flush();
                return sw.ToString();
            }
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (typeof(MonoBehaviour).IsAssignableFrom(type) || typeof(ScriptableObject).IsAssignableFrom(type))
            {
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            }
            if (string.IsNullOrEmpty(json))
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            return JsonConvert.DeserializeObject(json, type, s_Settings);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null)
            {
                throw new ArgumentNullException("objectToOverwrite");
            }
            if (string.IsNullOrEmpty(json))
            {
                return;
            }
            JsonConvert.PopulateObject(json, objectToOverwrite, s_Settings);
        }

        private sealed class UnityContractResolver : DefaultContractResolver
        {
            private static readonly ObjectReferenceConverter s_ReferenceConverter = new ObjectReferenceConverter();

            protected override JsonContract CreateContract(Type objectType)
            {
                if (SerializationRules.IsCustomClass(objectType) || typeof(Object).IsAssignableFrom(objectType))
                {
                    return CreateObjectContract(objectType);
                }
                return base.CreateContract(objectType);
            }

            protected override List<MemberInfo> GetSerializableMembers(Type objectType) => new List<MemberInfo>(SerializationRules.Fields(objectType));

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                Type t = ((FieldInfo)member).FieldType;
                p.PropertyName = member.Name;
                p.Readable = true;
                p.Writable = true;
                p.Ignored = false;
                if (typeof(Object).IsAssignableFrom(t))
                {
                    p.Converter = s_ReferenceConverter;
                }
                else if (typeof(Object).IsAssignableFrom(SerializationRules.ElementType(t) ?? typeof(int)))
                {
                    p.ItemConverter = s_ReferenceConverter;
                }
                return p;
            }
        }

        // A UnityEngine.Object field holds a resource path string (or Unity's {"instanceID":n}).
        private sealed class ObjectReferenceConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) => typeof(Object).IsAssignableFrom(objectType);

            /// <summary>
            /// Unity writes every object reference as {"instanceID":n}. This stub writes the
            /// resource path string whenever the object carries one, and uses the instanceID form,
            /// with 0 for null, only for the rest.
            /// </summary>
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                Object o = value as Object;
                if (o != null && o.m_ResourcePath != null)
                {
                    writer.WriteValue(o.m_ResourcePath);
                    return;
                }
                writer.WriteStartObject();
                writer.WritePropertyName("instanceID");
                writer.WriteValue(o != null ? o.GetInstanceID() : 0);
                writer.WriteEndObject();
            }

            /// <summary>
            /// Only a non-empty path string is turned back into an object, through Resources.Load
            /// with the field's type. The instanceID form this converter writes for other
            /// references always reads back as null.
            /// </summary>
            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                JToken token = JToken.Load(reader);
                if (token.Type == JTokenType.String)
                {
                    string path = (string)token;
                    return string.IsNullOrEmpty(path) ? null : Resources.Load(path, objectType);
                }
                return null;
            }
        }
    }

    // Which fields Unity serializes.
    /// <summary>
    /// Lets a class turn its own state into serialized fields before a copy and back after it.
    /// </summary>
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();

        void OnAfterDeserialize();
    }

    internal static class SerializationRules
    {
        private static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        private static bool IsEngineBase(Type t)
        {
            return t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
                || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(Transform) || t == typeof(ValueType);
        }

        // Serialized fields, base class first.
        internal static FieldInfo[] Fields(Type type)
        {
            FieldInfo[] result;
            if (s_Fields.TryGetValue(type, out result))
            {
                return result;
            }
            var chain = new List<Type>();
            for (Type t = type; t != null && !IsEngineBase(t); t = t.BaseType)
            {
                chain.Insert(0, t);
            }
            var list = new List<FieldInfo>();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (Type t in chain)
            {
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                    {
                        continue;
                    }
                    if (IsSerializableType(f.FieldType))
                    {
                        list.Add(f);
                    }
                }
            }
            result = list.ToArray();
            s_Fields[type] = result;
            return result;
        }

        internal static Type ElementType(Type t)
        {
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 ? t.GetElementType() : null;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return t.GetGenericArguments()[0];
            }
            return null;
        }

        // A user or engine [Serializable] class/struct (not a System collection).
        internal static bool IsCustomClass(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsArray || t.IsInterface || t.IsAbstract
                || typeof(Delegate).IsAssignableFrom(t) || typeof(Object).IsAssignableFrom(t))
            {
                return false;
            }
            if (t.Namespace != null && (t.Namespace == "System" || t.Namespace.StartsWith("System.") || t.Namespace.StartsWith("Newtonsoft")))
            {
                return false;
            }
            return (t.Attributes & TypeAttributes.Serializable) != 0;
        }

        internal static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            Type element = ElementType(t);
            if (element != null)
            {
                return ElementType(element) == null && IsSerializableType(element);
            }
            return IsCustomClass(t);
        }
    }

    // The field copy behind Instantiate: serialized fields of game types (deep for plain
    // serializable data, references into the copied hierarchy remapped); every field of the
    // stand-in's own components.
    internal static class SerializedCopy
    {
        private static readonly Dictionary<Type, FieldInfo[]> s_AllFields = new Dictionary<Type, FieldInfo[]>();

        internal static GameObject CopyHierarchy(GameObject source, Dictionary<object, object> map)
        {
            var pairs = new List<KeyValuePair<object, object>>();
            GameObject copy = Build(source, null, map, pairs);
            foreach (KeyValuePair<object, object> pair in pairs)
            {
                CopyFields(pair.Key, pair.Value, map);
            }
            return copy;
        }

        private static GameObject Build(GameObject source, Transform parent, Dictionary<object, object> map, List<KeyValuePair<object, object>> pairs)
        {
            var go = new GameObject(source.name, false);
            go.tag = source.tag;
            go.layer = source.layer;
            go.m_ActiveSelf = source.m_ActiveSelf;
            go.m_SceneHandle = source.m_SceneHandle;
            map[source] = go;
            Transform st = source.transform;
            if (st.GetType() != typeof(Transform))
            {
                go.ReplaceTransform((Transform)Activator.CreateInstance(st.GetType(), true));
                pairs.Add(new KeyValuePair<object, object>(st, go.transform));
            }
            map[st] = go.transform;
            go.transform.localPosition = st.localPosition;
            go.transform.localRotation = st.localRotation;
            go.transform.localScale = st.localScale;
            if (parent != null)
            {
                go.transform.m_Parent = parent;
                parent.m_Children.Add(go.transform);
            }
            foreach (Component c in source.m_Components)
            {
                if (c is Transform || c.m_Destroyed)
                {
                    continue;
                }
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.AttachComponent(copy);
                Behaviour b = c as Behaviour;
                if (b != null)
                {
                    ((Behaviour)copy).m_Enabled = b.m_Enabled;
                }
                map[c] = copy;
                pairs.Add(new KeyValuePair<object, object>(c, copy));
            }
            foreach (Transform child in st.m_Children)
            {
                if (!child.m_Destroyed)
                {
                    Build(child.gameObject, go.transform, map, pairs);
                }
            }
            return go;
        }

        internal static void CopyFields(object source, object target, Dictionary<object, object> map) => CopyFields(source, target, map, 0);

        private static void CopyFields(object source, object target, Dictionary<object, object> map, int depth)
        {
            (source as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            foreach (FieldInfo f in FieldsToCopy(source.GetType()))
            {
                f.SetValue(target, CopyValue(f.GetValue(source), map, depth + 1));
            }
            (target as ISerializationCallbackReceiver)?.OnAfterDeserialize();
        }

        private static FieldInfo[] FieldsToCopy(Type type)
        {
            FieldInfo[] result;
            if (s_AllFields.TryGetValue(type, out result))
            {
                return result;
            }
            var list = new List<FieldInfo>(SerializationRules.Fields(type));
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            Assembly engine = typeof(Object).Assembly;
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                if (t.Assembly != engine || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
                    || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(Transform))
                {
                    continue;
                }
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    if (!f.IsInitOnly && !list.Contains(f))
                    {
                        list.Add(f);
                    }
                }
            }
            result = list.ToArray();
            s_AllFields[type] = result;
            return result;
        }

        private static object CopyValue(object value, Dictionary<object, object> map, int depth)
        {
            // A null plain serializable class stays null in the copy. Unity's serializer does not
            // support null for custom classes and gives a default-constructed instance after
            // Instantiate.
            if (value == null)
            {
                return null;
            }
            Type t = value.GetType();
            if (value is Object)
            {
                object mapped;
                return map != null && map.TryGetValue(value, out mapped) ? mapped : value;
            }
            // Past ten levels the source value is put into the copy as is, so a class instance
            // ends up shared between original and copy. Unity's serializer never shares plain
            // class instances this way and stops at a depth limit of ten.
            if (t.IsPrimitive || t.IsEnum || value is string || depth > 10)
            {
                return value;
            }
            if (t.IsArray && t.GetArrayRank() == 1)
            {
                var source = (Array)value;
                Array copy = Array.CreateInstance(t.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++)
                {
                    copy.SetValue(CopyValue(source.GetValue(i), map, depth + 1), i);
                }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value)
                {
                    copy.Add(CopyValue(item, map, depth + 1));
                }
                return copy;
            }
            if (SerializationRules.IsCustomClass(t))
            {
                object copy = t.IsValueType ? value : (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true)
                    : RuntimeHelpers.GetUninitializedObject(t));
                CopyFields(value, copy, map, depth);
                return copy;
            }
            return value;
        }
    }
}
