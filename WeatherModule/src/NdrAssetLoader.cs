/*
 * Resolves a resource id to a local file through ResFactory, then hands that local path to a
 * LocalLoader to read text, a texture or asset-bundle objects. Each method reports progress 0
 * before the lookup starts. When the lookup returns no local path, the method logs an error and
 * completes with null instead of calling the local loader.
 */
using System;
using GarreLor;
using drabeNia.Common;
using UnityEngine;

public class NdrAssetLoader : IAssetLoader
{
	/// <summary>
	/// Does the actual reading once an id has been turned into a local path. The progress callback
	/// is passed through to it unchanged.
	/// </summary>
	private IAssetLoader _localLoader = new LocalLoader();

	public void LoadText(string resId, Action<string> completeCb, Action<float> progressCb = null)
	{
		progressCb?.Invoke(0);
		ResFactory.Instance.GetAssetFile(resId, delegate(DownloadData result)
		{
			if (!string.IsNullOrEmpty(result.LocalPath))
			{
				this._localLoader.LoadText(result.LocalPath, completeCb, progressCb);
			}
			else
			{
				Debug.LogError((object)$"{resId} load faild");
				completeCb?.Invoke(null);
			}
		}, null, false, "SOURCE_FILE");
	}

	public void LoadTexture(string resId, Action<Texture2D> completeCb, Action<float> progressCb = null)
	{
		progressCb?.Invoke(0);
		ResFactory.Instance.GetAssetFile(resId, delegate(DownloadData result)
		{
			if (!string.IsNullOrEmpty(result.LocalPath))
			{
				this._localLoader.LoadTexture(result.LocalPath, completeCb, progressCb);
			}
			else
			{
				Debug.LogError((object)$"{resId} load faild");
				completeCb?.Invoke(null);
			}
		}, null, false, "SOURCE_FILE");
	}

	public void LoadAssetBundle<T>(string resId, Action<T[]> completeCb, Action<float> progressCb = null) where T : UnityEngine.Object
	{
		progressCb?.Invoke(0);
		string fileType = "SOURCE_FILE";
		// GameObject and Shader bundles are requested as PLATFORM_FILE and everything else as
		// SOURCE_FILE. For example, LoadAssetBundle<Texture2D> keeps SOURCE_FILE.
		if (typeof(T) == typeof(GameObject) || typeof(T) == typeof(Shader))
		{
			fileType = "PLATFORM_FILE";
		}
		ResFactory.Instance.GetAssetFile(resId, delegate(DownloadData result)
		{
			if (!string.IsNullOrEmpty(result.LocalPath))
			{
				this._localLoader.LoadAssetBundle(result.LocalPath, completeCb, progressCb);
			}
			else
			{
				Debug.LogError((object)$"{resId} load faild");
				completeCb?.Invoke(null);
			}
		}, null, true, fileType);
	}
}
