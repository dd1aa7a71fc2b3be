using System;
using System.Reflection;
using UnityEngine;

namespace EltaTix
{
    /// <summary>
    /// 按[TransformBind]路径把子对象（或其组件）赋给字段
    /// </summary>
    public static class UiBind
    {
        /// <summary>
        /// A missing child leaves the field as it was and is logged. A component of the named type
        /// that the field cannot hold gives way to one of the field's type.
        /// </summary>
        public static void AutoSetField(this MonoBehaviour target, Transform root)
        {
            for (Type type = target.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    TransformBindAttribute bind = (TransformBindAttribute)Attribute.GetCustomAttribute(field, typeof(TransformBindAttribute));
                    if (bind == null)
                    {
                        continue;
                    }
                    Transform child = root.Find(bind.Path);
                    if (child == null)
                    {
                        LogHelper.LogError(string.Format("UiBind: {0} has no child {1}", root.name, bind.Path));
                        continue;
                    }
                    object value;
                    if (field.FieldType == typeof(GameObject))
                    {
                        value = child.gameObject;
                    }
                    else
                    {
                        Component component = child.gameObject.GetComponent(bind.Type ?? field.FieldType);
                        if (component == null || !field.FieldType.IsInstanceOfType(component))
                        {
                            component = child.gameObject.GetComponent(field.FieldType);
                        }
                        value = component;
                    }
                    field.SetValue(target, value);
                }
            }
        }
    }
}
