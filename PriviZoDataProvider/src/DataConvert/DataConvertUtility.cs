using System;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace PriviZo.DataProvider.DataConvert
{
    /// <summary>
    /// Turns element data into JSON and back, and copies an object through JSON. Members marked
    /// [Regardless] and properties without a setter are left out; a member typed by an interface
    /// or base class keeps its real type in the JSON.
    /// </summary>
    public static class DataConvertUtility
    {
        private class DataContractResolver : DefaultContractResolver
        {
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                PropertyInfo info = member as PropertyInfo;
                if (Attribute.IsDefined(member, typeof(RegardlessAttribute)) || (info != null && !info.CanWrite))
                {
                    property.Ignored = true;
                }
                return property;
            }
        }

        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new DataContractResolver(),
            TypeNameHandling = TypeNameHandling.Auto,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore
        };

        public static string ConvertInstanceToJsonString(object instance)
        {
            return JsonConvert.SerializeObject(instance, Settings);
        }

        public static T ConvertJsonStringToInstance<T>(this string json)
        {
            return JsonConvert.DeserializeObject<T>(json, Settings);
        }

        /// <summary>
        /// A deep copy of the object through JSON; members marked [CloneCopy] are handed over as
        /// they are.
        /// </summary>
        public static object ConvertToInstance(object instance)
        {
            if (instance == null)
            {
                return null;
            }
            Type type = instance.GetType();
            object copy = JsonConvert.DeserializeObject(ConvertInstanceToJsonString(instance), type, Settings);
            for (Type t = type; t != null; t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (Attribute.IsDefined(field, typeof(CloneCopyAttribute)))
                    {
                        field.SetValue(copy, field.GetValue(instance));
                    }
                }
            }
            return copy;
        }
    }
}
