using System;
using System.Collections.Generic;
using AssemblyManager;
using Tomato.Modularity;
using UnityEngine;

namespace FrameworkUI
{
    /// <summary>
    /// The plug-ins' menus: one entry for each plug-in type that AssemblyMgr holds.
    /// </summary>
    public class MenuManager
    {
        private static MenuManager _instance;
        public static MenuManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new MenuManager();
                }
                return _instance;
            }
        }

        /// <summary>
        /// A plug-in's entry is its module name, else its type name.
        /// </summary>
        public void LoadAllMenus(Type pluginType)
        {
            List<string> menus = new List<string>();
            foreach (Type type in AssemblyMgr.Instance.GetTypes(pluginType))
            {
                ModuleAttribute module = (ModuleAttribute)Attribute.GetCustomAttribute(type, typeof(ModuleAttribute));
                menus.Add(module != null ? module.ModuleName : type.Name);
            }
            Debug.Log(string.Format("MenuManager: menus of {0} plug-ins loaded: {1}", menus.Count, string.Join(", ", menus.ToArray())));
        }
    }
}
