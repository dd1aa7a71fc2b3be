/*
 * Saves and rebuilds scene objects through a SceneNodeDataComponent attached to each GameObject.
 * GetBuildParam serializes a component's tag and data into a "tag|json" string. Load accepts
 * either that string or a ready BaseInstance, builds the GameObject through a factory resolved
 * from the Autofac container by tag, and attaches a fresh component holding the tag, data,
 * instance and dependent resource IDs. GetDependResourceIDs later reads those resource IDs back.
 * The shared singleton is reached through Instance, since the constructor is private.
 */
using System;
using System.Collections.Generic;
using Autofac;
using CustomTypeInterface;
using UnityEngine;
using PriviZo.DataProvider.DataConvert;
using PriviZo.DataProvider.BaseData;
using CalsaVoCommon;
using CalsaVo;
/// <summary>
/// 需要用到的函数在CalsaVoCommon中提供
/// </summary>
namespace CalsaVo
{
    public class CalsaVo : ICustomTypeFactory
    {
        /// <summary>
        /// 1.  唯一实例
        /// </summary>
        private static CalsaVo instance=null;

        /// <summary>
        /// 2.  主控线程访问锁
        /// </summary>
        private static object locker = new object();
        /// <summary>
        /// Double-checked locking: the outer null test skips the lock once the instance exists, and
        /// the inner test stops two threads that both passed the outer test from each creating an
        /// instance.
        /// </summary>
        public static CalsaVo Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (locker)
                    {
                        if (instance == null)
                        {
                            instance = new CalsaVo();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// For these two tags the factory creates its own root object instead of filling a
        /// GameObject passed in, and Load then takes the result from the instance's Root.
        /// </summary>
        private string strPPTFile = "PPTFile";
        private string strPPTPage = "PPTPage";

        private CalsaVo()
        {
        }

        /// <summary>
        /// Returns an empty string when the object, its component or its tag is missing, when
        /// serialization yields nothing, or when an exception is caught and logged. For example,
        /// tag "Foo" with JSON {"a":1} gives "Foo|{"a":1}".
        /// </summary>
        public string GetBuildParam(GameObject obj)
        {
            string param = string.Empty;
            try
            {
                if (obj != null)
                {
                    SceneNodeDataComponent com = obj.GetComponent<SceneNodeDataComponent>();
                    if (com != null)
                    {
                        string tag = string.Empty;
                        if (!String.IsNullOrEmpty(com.DataTag))
                        {
                            tag = com.DataTag;
                        }


                        if (!String.IsNullOrEmpty(tag))
                        {
                            float enter = Time.realtimeSinceStartup;
                            string data = DataConvertUtility.ConvertInstanceToJsonString(com.Data);
                            LogHelper.Log(string.Format("GetBuildParam Build instance to string Param {0} time {1}", com.Data.GetType(), Time.realtimeSinceStartup - enter));
                            if (!String.IsNullOrEmpty(data))
                            {
                                param = tag + "|" + data;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogError(ex);
            }
            return param;
        }

        /// <summary>
        /// Returns the component's own list, not a copy, so changes a caller makes reach the
        /// component. When nothing is found, a new empty list is returned, never null.
        /// </summary>
        public List<string> GetDependResourceIDs(GameObject go)
        {
            List<string> resourceIDs = null;
            try
            {
                if (go != null)
                {
                    SceneNodeDataComponent com = go.GetComponent<SceneNodeDataComponent>();
                    if (com != null 
                        && com.DataResList!=null
                        )
                    {
                        resourceIDs = com.DataResList;
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogError(ex);
            }
            if (resourceIDs == null)
            {
                resourceIDs = new List<string>();
            }
            return resourceIDs;
        }

        /// <summary>
        /// Always reports progress 1 and then calls loadFinished with success equal to whether a
        /// GameObject survived. Exceptions thrown inside either callback are logged, so one failing
        /// callback does not stop the other.
        /// </summary>
        public void Load(string buildParam, Action<bool, GameObject> loadFinished, Action<float> loadProgress, object data)
        {
          
            GameObject go = null;
            try
            {
                string tag = string.Empty;
                string dataString = string.Empty;
                BaseData newData = null;
                BaseInstance newInstance = null;
                // Here buildParam is the bare tag with no "|" part, and DataString stays empty on
                // the component.
                if (data != null && data is BaseInstance)
                {
                    tag = buildParam;
                    BaseInstance instance = data as BaseInstance;
                    newData = instance.Data;
                    newInstance = instance;
                    if (tag != strPPTFile && tag != strPPTPage )
                    {

                   
                        go = new GameObject();
                        instance.Create(go);
                    }
                    else 
                    {

                        instance.Create(null);
                        go = instance.Root;
                    }
                }
                else if (!string.IsNullOrEmpty(buildParam))
                {
                    // The string is split at the first "|" only, so the JSON part may itself
                    // contain "|". For example, "Foo|{...}" gives tag "Foo" and data "{...}".
                    // Without a "|" nothing is built.
                    int st = buildParam.IndexOf("|");
                    if (st >= 0)
                    {
                        tag = buildParam.Substring(0, st);
                        dataString = buildParam.Substring(st + 1);
                        BaseInstance instance = null;
                        // For an unregistered tag no factory is resolved, go stays null, and
                        // loadFinished receives false.
                        if (Autofac.DependencyInjection.Container.IsRegisteredWithKey<IElementFactory>(tag))
                        {
                            float beginTime = Time.realtimeSinceStartup;
                            IElementFactory element=Autofac.DependencyInjection.Container
                              .ResolveKeyed<IElementFactory>(tag);

                            if (tag != strPPTFile && tag != strPPTPage)
                            {
                               
                                go = new GameObject();
                                instance = element.Create(dataString,go);
                            }
                            else
                            {
                                instance = element.Create(dataString, null);
                                
                            }

                            
                            LogHelper.Log(string.Format("Load instance {0} compeleted time {1}", instance.GetType(), Time.realtimeSinceStartup - beginTime));

                            // Only null on the PPTFile/PPTPage path, where the factory made its
                            // own root.
                            if (go == null)
                            {
                                go = instance.Root;
                            }

                            newData = instance.Data;
                        }

                        newInstance = instance;
                    }
                }
                // The component is added to the root in both paths, so GetBuildParam and
                // GetDependResourceIDs can later read it from the same object.
                if (go != null)
                {
                    SceneNodeDataComponent com = go.AddComponent<SceneNodeDataComponent>();
                    com.DataTag = tag;
                    com.DataString = dataString;
                    com.Data = newData;
                    com.Instance = newInstance;
                    //关联资源缓存列表
                    if (newData != null)
                    {
                        // A resource element registered for the tag supplies the full list, which
                        // is appended as returned. Otherwise only the data's single ResFile is
                        // added, and only if it is not already listed.
                        if (Autofac.DependencyInjection.Container.IsRegisteredWithKey<IResourceElement>(tag))
                        {
                            List<String> resList = Autofac.DependencyInjection.Container
                                .ResolveKeyed<IResourceElement>(tag)
                                .GetElementRes(newData);
                            if (resList != null && resList.Count > 0)
                            {
                                com.DataResList.AddRange(resList);
                            }
                        }
                        else if (!string.IsNullOrEmpty(newData.ResFile)
                            && !com.DataResList.Contains(newData.ResFile))
                        {
                            com.DataResList.Add(newData.ResFile);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any partly built object is destroyed, so loadFinished receives (false, null)
                // instead of a half-built object.
                LogHelper.LogError(ex);
                if (go != null)
                {
                    UnityEngine.Object.Destroy(go);
                    go = null;
                }
            }

            if (loadProgress != null)
            {
                try
                {
                    loadProgress(1);
                }
                catch (Exception ex)
                {
                    LogHelper.LogError(ex);
                }
            }

            if (loadFinished != null)
            {
                try
                {
                    loadFinished(go != null, go);
                }
                catch (Exception ex)
                {
                    LogHelper.LogError(ex);
                }
            }
        }
    }
}
