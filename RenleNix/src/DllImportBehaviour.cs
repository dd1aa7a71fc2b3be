/*
 * Once VL awake runs, each configured module name is handed to the Tomato bootstrapper in list
 * order, with a log line when the list is empty or a load fails.
 */
using UnityEngine;
using System.Collections.Generic;
using FrameworkCore;
using FrameworkCore.Attribute;
using RenleNix.TomatoModule;

namespace RenleNix
{
    public class DllImportBehaviour:VLComponent
    {
        /// <summary>
        /// Filled by VL serialization. Blank entries are skipped, and a failed name does not stop
        /// the remaining names from loading.
        /// </summary>
        [VLSerializeField]
        public List<string> dllNames = new List<string>();

        void OnVLAwake()
        {
            if(dllNames == null || dllNames.Count == 0)
            {
                UnityEngine.Debug.Log("Launcher.config中未配置需要初始化的插件");
                return; 
            }

            foreach(var name in dllNames)
            {
                if(!string.IsNullOrEmpty(name))
                {
                    if(!Bootstrapper.Instance.LoadModule(name))
                    {
                        UnityEngine.Debug.Log("Tomato LoadModule " + name + " is failed.");
                        continue;
                    }
                }
            }
        }
    }
}
