using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using AssemblyManager;
using FrameworkCore.Attribute;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace FrameworkCore
{
    /// <summary>
    /// Builds the objects of Launcher.config: a GameObject for each entry with its VLComponents,
    /// whose [VLSerializeField] fields are set before any OnVLAwake runs.
    /// </summary>
    public class FrameworkCoreSystem
    {
        private static FrameworkCoreSystem _instance;
        public static FrameworkCoreSystem Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new FrameworkCoreSystem();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Sets VLComponent as an AssemblyMgr filter, so the assemblies added after it give the
        /// component types the config names.
        /// </summary>
        public void Init()
        {
            AssemblyMgr.Instance.AddFilterType(typeof(VLComponent));
        }

        /// <summary>
        /// A null mgr (no config read) makes nothing. A component type that is not found, or a field
        /// that is not a [VLSerializeField] of it or does not take the value, is logged and skipped.
        /// </summary>
        public void CreateGameObject(VLPrefabDataMgr mgr)
        {
            if (mgr == null)
            {
                Debug.LogError("FrameworkCoreSystem: no Launcher.config, no object is created.");
                return;
            }
            List<VLComponent> components = new List<VLComponent>();
            foreach (KeyValuePair<string, Dictionary<string, JObject>> obj in mgr.Objects)
            {
                GameObject go = new GameObject(obj.Key);
                foreach (KeyValuePair<string, JObject> comp in obj.Value)
                {
                    Type type = AssemblyMgr.Instance.GetTypes(typeof(VLComponent)).FirstOrDefault(t => t.FullName == comp.Key);
                    if (type == null)
                    {
                        Debug.LogError(string.Format("FrameworkCoreSystem: {0} of {1} is not a VLComponent type.", comp.Key, obj.Key));
                        continue;
                    }
                    VLComponent component = (VLComponent)go.AddComponent(type);
                    SetFields(component, comp.Value);
                    components.Add(component);
                }
            }
            // Every object is built before any wakes, as a scene's objects are before Awake.
            foreach (VLComponent component in components)
            {
                MethodInfo method = component.GetType().GetMethod("OnVLAwake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (method == null)
                {
                    continue;
                }
                try
                {
                    method.Invoke(component, null);
                }
                catch (TargetInvocationException ex)
                {
                    Debug.LogException(ex.InnerException);
                }
            }
        }

        private void SetFields(VLComponent component, JObject values)
        {
            if (values == null)
            {
                return;
            }
            foreach (JProperty value in values.Properties())
            {
                FieldInfo field = component.GetType().GetField(value.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (field == null || !field.IsDefined(typeof(VLSerializeFieldAttribute), true))
                {
                    Debug.LogError(string.Format("FrameworkCoreSystem: {0} has no [VLSerializeField] {1}.", component.GetType().FullName, value.Name));
                    continue;
                }
                try
                {
                    field.SetValue(component, value.Value.ToObject(field.FieldType));
                }
                catch (Exception ex)
                {
                    Debug.LogError(string.Format("FrameworkCoreSystem: {0}.{1} does not take {2}: {3}", component.GetType().FullName, value.Name, value.Value, ex.Message));
                }
            }
        }
    }
}
