/*
 * Declares attributes read by reflection. PrefabPathAttribute, UIAssetBundlePathAttribute and
 * UIResourceAttribute tell FrameworkUIManager.OpenWnd where a dialog's prefab comes from. Their
 * path forms are normalised by dropping the extension and one leading slash. RemarkAttribute
 * attaches a text note to enum members, which GetEnumRemark looks up.
 */
using UnityEngine;
using System;
using UnityEngine.EventSystems;
namespace RenleNix.UISystem
{
    /// <summary>
    /// VL的预制资源路径映射特性，保存预制的路径信息，使用框架生成预制对象时使用
    /// </summary>
    [Obsolete("该特性已废弃,请使用UIResource进行资源创建")]
    public class PrefabPathAttribute : Attribute
    {
        public string PrefabPath { get; protected set; }
        /// <summary>
        /// Example: "/Prefabs/UI/Login.prefab" becomes "Prefabs/UI/Login". A null value leaves
        /// PrefabPath null, and only one leading slash is removed.
        /// </summary>
        public PrefabPathAttribute(string value)
        {
            if (value != null)
            {
                int lastDotPos = value.LastIndexOf(".");
                if (lastDotPos == -1)
                {
                    this.PrefabPath = value;
                }
                else
                {
                    this.PrefabPath = value.Substring(0, lastDotPos);
                }
                if (this.PrefabPath.IndexOf("/") == 0)
                {
                    this.PrefabPath = this.PrefabPath.Substring(1);
                }
            }
        }
    }
    /// <summary>
    /// 枚举类的一个特性【不只这些枚举类可以使用这个特性】，主要是添加枚举类的一些备注信息，方便查看【因为枚举没有赋备注信息的功能】
    /// </summary>
    public class RemarkAttribute : Attribute
    {
        private string m_remark;

        public RemarkAttribute(string remark)
        {
            this.m_remark = remark;
        }

        public string Remark
        {
            get
            {
                return this.m_remark;
            }
            set
            {
                this.m_remark = value;
            }
        }

        /// <summary>
        /// 根据枚举的特性返回相应的备注
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static string GetEnumRemark(Enum val)
        {
            // Looks up the enum member field by the value's name. A value with no single named
            // member, such as an undefined number or a combination of flags, yields no field, and
            // the method returns an empty string.
            System.Reflection.FieldInfo fi = val.GetType().GetField(val.ToString());
            if (fi != null)
            {
                object[] objArr = fi.GetCustomAttributes(typeof(RenleNix.UISystem.RemarkAttribute), false);
                string str = string.Empty;
                // If the member carries a RemarkAttribute, its Remark is returned. Otherwise the
                // result is the empty string.
                foreach (object item in objArr)
                {
                    str = ((RenleNix.UISystem.RemarkAttribute)item).Remark;
                }
                return str;
            }
            return string.Empty;
        }
    }

    public class UIResourceAttribute : Attribute
    {
        public string ResourceName { get; protected set; }
        public string ModuleName { get; protected set; }
        public string ResourcePath { get; protected set; }
        /// <summary>
        /// Module-and-name form. ResourcePath stays null, which makes OpenWnd load the prefab by
        /// module and resource name.
        /// </summary>
        public UIResourceAttribute(string module, string name)
        {
            this.ModuleName = module;
            this.ResourceName = name;
        }

        /// <summary>
        /// Path form, normalised the same way as PrefabPathAttribute. In OpenWnd, a non-empty
        /// ResourcePath takes precedence over module and name.
        /// </summary>
        public UIResourceAttribute(string path)
        {
            if (path != null)
            {
                int lastDotPos = path.LastIndexOf(".");
                if (lastDotPos == -1)
                {
                    this.ResourcePath = path;
                }
                else
                {
                    this.ResourcePath = path.Substring(0, lastDotPos);
                }
                if (this.ResourcePath.IndexOf("/") == 0)
                {
                    this.ResourcePath = this.ResourcePath.Substring(1);
                }
            }
        }
    }

    /// <summary>
    /// VL的预制资源路径映射特性，保存预制的路径信息，使用框架生成预制对象时使用
    /// </summary>
    [Obsolete("该特性已废弃,请使用UIResource进行资源创建")]
    public class UIAssetBundlePathAttribute : Attribute
    {
        public string PrefabPath { get; protected set; }
        /// <summary>
        /// Same normalisation as PrefabPathAttribute. OpenWnd checks this attribute only when
        /// PrefabPathAttribute is absent.
        /// </summary>
        public UIAssetBundlePathAttribute(string value)
        {
            if (value != null)
            {
                int lastDotPos = value.LastIndexOf(".");
                if (lastDotPos == -1)
                {
                    this.PrefabPath = value;
                }
                else
                {
                    this.PrefabPath = value.Substring(0, lastDotPos);
                }
                if (this.PrefabPath.IndexOf("/") == 0)
                {
                    this.PrefabPath = this.PrefabPath.Substring(1);
                }
            }
        }
    }
}
