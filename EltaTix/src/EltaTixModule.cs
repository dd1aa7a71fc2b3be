/*
 * Entry point for the module. Outside the Unity editor it runs a mutex check first; if another
 * instance holds the mutex, it quits the application without initializing. Otherwise it publishes
 * itself as the static instance and creates a GameObject carrying AppManager.
 */
using UnityEngine;
using System;
using System.IO;
using SylaTec;
using Tomato.Modularity;
namespace EltaTix
{
	[Module(ModuleName = "3DPPTEditor", OnDemand = true)]
	public class EltaTixModule : IModule
    {
        /// <summary>
        /// Null until Initialize has run past the mutex check.
        /// </summary>
        public static EltaTixModule Instance
        {
            get { return EltaTixModule.instance; }
        }

        public void Initialize(object parameter)
        {
			if (!Application.isEditor)
            {
                if (!CheckMutex())
                {
                    Application.Quit();
                    return;
                }
            }

            EltaTixModule.instance = this;

            LogHelper.Log($"EltaTixModule Initialize time {Time.realtimeSinceStartup}");

            var go = new GameObject();
            go.name = "AppManager";
            go.AddComponent<AppManager>();
        }

        /// <summary>
        /// On platforms other than Android, the check fails if creating the mutex returns a zero
        /// handle or if the mutex already existed. On Android it always succeeds.
        /// </summary>
        private bool CheckMutex()
        {
            bool result = true;
			if (!PlatformUtility.IsAndroid)
            {
                IntPtr mutex = PPTMutex.Create();
				
				if (mutex == IntPtr.Zero || WindowsAPI.GetLastError() == 183L /* ERROR_ALREADY_EXISTS */)
                {
                    result = false;
                }
            }

            return result;
        }

        private static EltaTixModule instance = null;
    }
}
