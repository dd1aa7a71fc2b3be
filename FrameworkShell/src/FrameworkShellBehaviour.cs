/*
 * Starts the framework from one object kept across scene loads: Awake initializes the core,
 * registers all loaded assemblies with the assembly manager under an IModule filter, and adds
 * plugin folders on Android and iPhone players. It then starts the UI manager and the module
 * bootstrapper. Next it points the resource factory and the transfer component at one root, reads
 * the launcher config and has the core build objects from it. RefreshMenu reloads the menus after
 * each plugin import.
 */
using AssemblyManager;
using DynamicDepend;
using FrameworkCore;
using FrameworkUI;
using RenleNix.TomatoModule;
using RenleNix.UISystem;
using ResTransfer;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security.Principal;
using Tomato;
using Tomato.Modularity;
using UnityEngine.SceneManagement;
using UnityEngine;
using GarreLor;

namespace FrameworkShell
{
public class FrameworkShellBehaviour:MonoBehaviour
{
	void Awake()
	{
		DontDestroyOnLoad(this);
		//框架对象启动
		FrameworkCoreSystem.Instance.Init();

        //过滤插件种类
        AssemblyMgr.Instance.AddFilterType(typeof(IModule));
        List<Assembly> assemblies = new List<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
        AssemblyMgr.Instance.AddAssembly(assemblies);
        if(!Application.isEditor)
        {
            if (Application.platform==RuntimePlatform.Android||Application.platform==RuntimePlatform.IPhonePlayer)
                LoadBlackList();
        }

        FrameworkUIManager.GetInstance().Init();
        // A failing bootstrapper is logged by its message only, so the resource and config setup
        // below still runs.
        try
        {
             RenleNix.TomatoModule.Bootstrapper.Instance.Get().Run();
        }
        catch (Exception ex)
        {
            UnityEngine.Debug.LogError(ex.Message);
        }

        string resRoot = Application.streamingAssetsPath + "/";
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            resRoot = Application.persistentDataPath + "/";
        }
        GarreLor.ResFactory.Instance.Init(resRoot, false, "ResManagerCache");
		ResTransferCompontent.Instance.Init(resRoot);

		string configPath = null;
		string savedConfigPath = null;

		// On iPhone, a saved copy in persistent data wins when it exists; other platforms, and a
		// first iPhone launch, fall back to the streaming assets file.
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			savedConfigPath = Application.persistentDataPath + "/3DFramework/Config/Launcher.config";
			if (System.IO.File.Exists(savedConfigPath))
				configPath = savedConfigPath;
		}

		if (string.IsNullOrEmpty (configPath)) {
			configPath = Application.streamingAssetsPath + "/3DFramework/Config/Launcher.config";
		}
		//LoadPrefab
		VLPrefabDataMgr mgr = VLPrefabDataMgr.ReadTemplateFile(configPath);
		if (mgr != null) {
			// On a first iPhone launch, the config just read from streaming assets is written to
			// the saved path, so later launches take the branch above.
			if (savedConfigPath != null && !System.IO.File.Exists (savedConfigPath)) {
				mgr.WriteFile (savedConfigPath, null);
			}
		}
		FrameworkCoreSystem.Instance.CreateGameObject(mgr);
	    
        PluginImportUtil.AfterImportAction += RefreshMenu;
	}

    private void RefreshMenu()
    {
        MenuManager.Instance.LoadAllMenus(typeof(IModule));
    }

    private void LoadBlackList()
    {
        if (Application.platform == RuntimePlatform.Android)
            AssemblyMgr.Instance.AddAssembly(Application.dataPath + "/Managed/Plugins/");
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
            AssemblyMgr.Instance.AddAssembly(Application.persistentDataPath + "/Plugins/");
    }

    private const string DLLIMPORTNAME = "Launcher.config";
    private string dllImportPath = string.Empty;
}
}
