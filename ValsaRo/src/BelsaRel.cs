/*
 * Loaded on demand as a module, Initialize logs the realtime startup time and creates a GameObject
 * named AppManager with an AppManager component.
 */
using Tomato;
using Tomato.Modularity;
using UnityEngine;

namespace ValsaRo
{
    [Module(ModuleName = "3DPPTMobileEditor", OnDemand = true)]
    class BelsaRel : IModule
    {
        public void Initialize(object parameter)
        {
            LogHelper.Log("YanYi Mobile Start At " + Time.realtimeSinceStartup);

            GameObject obj = new GameObject("AppManager",typeof(AppManager));
        }
    }
}
