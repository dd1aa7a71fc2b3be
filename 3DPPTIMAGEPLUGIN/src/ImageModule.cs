/*
 * Module startup that points the shared ImageCompInitialize singleton at the image asset bundle
 * and the ThirdPlugins folder, both under the streaming assets path. It also lets a cache
 * directory be set on the same singleton.
 */
using System.IO;
using Tomato.Modularity;
using UnityEngine;
using _3DPPT_IMAGE;
namespace _3DPPT_IMAGE_PLUGIN
{
	[Module(ModuleName="_3DPPT_IMAGE_PLUGIN", OnDemand=false)]
	public class ImageModule : IModule
	{
		
		public void Initialize(object parameter)
		{
			var abPath = Path.Combine(Application.streamingAssetsPath, @"ThirdPlugins/ImageComp/imageprefab.ab");
			var bPath = Path.Combine(Application.streamingAssetsPath, @"ThirdPlugins");
		
			Singleton<ImageCompInitialize>.Instance.Initialize(abPath, bPath);
		}
		public void SetCachePath(string path)
		{
			Debug.Log(" ## Uni Output ## module: Image Component cls:ImageModule func:SetCachePath info: cacha Path " + path);
			// A missing directory is logged and ignored, leaving CachePath at its previous value.
			if(!Directory.Exists(path))
			{
				Debug.LogError("## Uni Output ## cls:ImageModule func:SetCachePath info: cache Path is not Exist ! ");
				return;
			}
			Singleton<ImageCompInitialize>.Instance.CachePath = path;
		}
	}
}
