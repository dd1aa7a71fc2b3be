// Stand-in for Unity's engine (UnityEngine.dll): JsonUtility through Newtonsoft.Json, with Unity's field rules
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static partial class JsonUtility
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor
        };

        public static string ToJson(object obj)
        {
            return obj == null ? string.Empty : JsonConvert.SerializeObject(obj, Formatting.None, settings);
        }

        public static T FromJson<T>(string json)
        {
            return string.IsNullOrEmpty(json) ? default(T) : (T)JsonConvert.DeserializeObject(json, typeof(T), settings);
        }

        // Unity's rules: instance fields only, public or [SerializeField], not [NonSerialized] or readonly, of a
        // serializable type; a null string or list is written empty.
        class FieldResolver : DefaultContractResolver
        {
            public FieldResolver()
            {
                IgnoreSerializableInterface = true;
            }

            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                List<JsonProperty> properties = new List<JsonProperty>();
                List<Type> chain = new List<Type>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                    chain.Insert(0, t);
                foreach (Type t in chain)
                {
                    foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.IsInitOnly || field.IsNotSerialized || !(field.IsPublic || field.IsDefined(typeof(SerializeField), true)) || !IsSerializable(field.FieldType))
                            continue;
                        JsonProperty property = CreateProperty(field, memberSerialization);
                        property.Readable = property.Writable = true;
                        property.Ignored = false;
                        property.ValueProvider = new EmptyForNull(property.ValueProvider, field.FieldType);
                        properties.Add(property);
                    }
                }
                return properties;
            }

            static bool IsSerializable(Type type)
            {
                if (type.IsArray)
                    return type.GetArrayRank() == 1 && IsElement(type.GetElementType());
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                    return IsElement(type.GetGenericArguments()[0]);
                return IsElement(type);
            }

            static bool IsElement(Type type)
            {
                if (type.IsPrimitive || type.IsEnum || type == typeof(string))
                    return true;
                if (type.Assembly == typeof(object).Assembly || type.IsAbstract || typeof(IDictionary).IsAssignableFrom(type))
                    return false;
                return (type.IsValueType && type.Namespace == "UnityEngine") || type.IsDefined(typeof(SerializableAttribute), false);
            }
        }

        class EmptyForNull : IValueProvider
        {
            readonly IValueProvider inner;
            readonly Type type;

            public EmptyForNull(IValueProvider inner, Type type)
            {
                this.inner = inner;
                this.type = type;
            }

            public object GetValue(object target)
            {
                object value = inner.GetValue(target);
                if (value != null)
                    return value;
                if (type == typeof(string))
                    return string.Empty;
                if (type.IsArray)
                    return Array.CreateInstance(type.GetElementType(), 0);
                return typeof(IList).IsAssignableFrom(type) ? Activator.CreateInstance(type) : null;
            }

            public void SetValue(object target, object value)
            {
                inner.SetValue(target, value);
            }
        }
    }
}
