using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DynamicDepend;
using UnityEngine;

namespace AssemblyManager
{
    /// <summary>
    /// Holds the program's assemblies and picks out, as each comes in, the types of every filter
    /// type set before it (plug-in modules, VLComponents).
    /// </summary>
    public class AssemblyMgr
    {
        private static AssemblyMgr _instance;
        public static AssemblyMgr Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new AssemblyMgr();
                }
                return _instance;
            }
        }

        private readonly HashSet<Assembly> _assemblies = new HashSet<Assembly>();
        private readonly Dictionary<Type, List<Type>> _filteredTypes = new Dictionary<Type, List<Type>>();

        public void AddFilterType(Type filterType)
        {
            if (!_filteredTypes.ContainsKey(filterType))
            {
                _filteredTypes.Add(filterType, new List<Type>());
            }
        }

        public void AddAssembly(List<Assembly> assemblies)
        {
            foreach (Assembly assembly in assemblies)
            {
                AddAssembly(assembly);
            }
        }

        /// <summary>
        /// Imports every plug-in dll of the folder; a dll that fails to load is logged and skipped.
        /// </summary>
        public void AddAssembly(string path)
        {
            if (!Directory.Exists(path))
            {
                return;
            }
            foreach (string file in Directory.GetFiles(path, "*.dll"))
            {
                try
                {
                    AddAssembly(Assembly.LoadFrom(file));
                }
                catch (Exception ex)
                {
                    Debug.LogError(string.Format("AssemblyMgr: {0} is not loaded: {1}", file, ex.Message));
                }
            }
            if (PluginImportUtil.AfterImportAction != null)
            {
                PluginImportUtil.AfterImportAction();
            }
        }

        /// <summary>
        /// The concrete types of the filter type among the assemblies added after it was set.
        /// </summary>
        public List<Type> GetTypes(Type filterType)
        {
            List<Type> types;
            return _filteredTypes.TryGetValue(filterType, out types) ? types : new List<Type>();
        }

        private void AddAssembly(Assembly assembly)
        {
            if (!_assemblies.Add(assembly))
            {
                return;
            }
            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                types = ex.Types.Where(t => t != null).ToArray();
            }
            foreach (KeyValuePair<Type, List<Type>> filter in _filteredTypes)
            {
                filter.Value.AddRange(types.Where(t => !t.IsAbstract && !t.IsInterface && filter.Key.IsAssignableFrom(t)));
            }
        }
    }
}
