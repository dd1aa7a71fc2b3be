/*
 * Lazily creates one shared Bootstrapper together with a UIEditorBootstrapper, and loads named
 * modules through the IModuleManager resolved from that bootstrapper's Autofac container. Each
 * successful load is timed with a Stopwatch, and the elapsed milliseconds are logged.
 */
using System;
using System.Diagnostics;
using UnityEngine;
using Autofac;
using Tomato.Modularity;
using Debug = UnityEngine.Debug;

namespace RenleNix.TomatoModule
{
    public class Bootstrapper
    {
        #region 静态
        private static Bootstrapper _instance;
        public static Bootstrapper Instance
        {
            get
            {
                // Both objects are created together on first access. Get is an instance method, so
                // it is only reached through Instance and always sees this bootstrapper.
                if (_instance == null) 
                { 
                    _instance = new Bootstrapper();
                    bootstrapper = new UIEditorBootstrapper();
                }
                return _instance;
            }
        }
        private static UIEditorBootstrapper bootstrapper;
        public UIEditorBootstrapper Get()
        {
            return bootstrapper;
        }
        #endregion
        /// <summary>
        /// Returns false if resolving IModuleManager or loading the module throws, and logs the
        /// exception message. Only a successful load logs its time. The second argument passed to
        /// the manager is null.
        /// </summary>
        public bool LoadModule(string moduleName)
        {
            var bootstrapper = Get();
            if (bootstrapper == null)
                return false;
            IModuleManager moduleManager = null;
            try
            {
                moduleManager = bootstrapper.Container.Resolve<IModuleManager>();
            }
            catch (Exception ex)
            {
                Debug.Log(ex.Message);
                return false;
            }
            if (moduleManager == null)
                return false;
            var sw = Stopwatch.StartNew();

            try
            {
                moduleManager.LoadModule(moduleName, null);
            }
            catch (Exception ex)
            {
                Debug.Log(ex.Message);
                return false;
            }
            sw.Stop();
            Debug.LogFormat("初始化{0}模块所用时间为:{1}毫秒", moduleName, sw.ElapsedMilliseconds);
            return true;
        }
    }
}
