/*
 * Resource-center helpers: load assets from one streaming-assets bundle, size content to cover or
 * fit a box while keeping aspect ratio, attach a loading mask, add an undoable blank page and open
 * a file's folder.
 */
using QuaroTia.Common;
using PriviZo;
using ND3DPPTCommon;
using GalroRo;
using PriviZo.UndoRedo;
using EltaTix.UndoRedoOperations;
using UnityEngine;

namespace EltaTix
{
	public class RCUtil
	{
		/// <summary>
		/// Built once from Application.streamingAssetsPath when the type initializes; the field is
		/// not readonly, so assigning it changes which bundle later LoadAsset calls read.
		/// </summary>
		public static string RESOURCECENTER_ASSETBUNDLE = Application.streamingAssetsPath + "/ThirdPlugins/3DPPTEditor/resourcecenter.ab";

		public static T LoadAsset<T>(string prefabName) where T : Object
		{
			return LoadAssetsByAssetBundle.Instance.LoadAssetAndAutoUnload<T>(RESOURCECENTER_ASSETBUNDLE, prefabName, false, null);
		}

		/// <summary>
		/// Matches one side and lets the other overflow so the box is fully covered. Example:
		/// 200x100 (ratio 2) into 100x100 (ratio 1): 2 is not below 1, so x = 100*2 = 200, y = 100.
		/// </summary>
		public static Vector2 ContentSizeCover(Vector2 originalSize, Vector2 contentSize)
		{
			Vector2 targetSize = Vector2.zero;
			float scale = originalSize.x / originalSize.y;
			if (scale < contentSize.x / contentSize.y)
			{
				targetSize.y = contentSize.x / scale;
				targetSize.x = contentSize.x;
			}
			else
			{
				targetSize.x = contentSize.y * scale;
				targetSize.y = contentSize.y;
			}

			return targetSize;
		}

		/// <summary>
		/// Same test with the branches swapped, so the result fits inside. Same example: y = 100/2
		/// = 50, x = 100, giving 100x50.
		/// </summary>
		public static Vector2 ContentSizeContain(Vector2 originalSize, Vector2 contentSize)
		{
			Vector2 targetSize = Vector2.zero;
			float scale = originalSize.x / originalSize.y;
			if (scale < contentSize.x / contentSize.y)
			{
				targetSize.x = contentSize.y * scale;
				targetSize.y = contentSize.y;
			}
			else
			{
				targetSize.y = contentSize.x / scale;
				targetSize.x = contentSize.x;
			}

			return targetSize;
		}

		/// <summary>
		/// Instantiates the InsertMask prefab under parent with worldPositionStays false and
		/// returns the ResourceLoadHandler added to that new object.
		/// </summary>
		public static ResourceLoadHandler AttchLoadHandler(Transform parent)
		{
			var insertObj = LoadAsset<GameObject>("InsertMask.prefab");
			var maskObj = Object.Instantiate(insertObj);
			maskObj.transform.SetParent(parent, false);
			return maskObj.AddComponent<ResourceLoadHandler>();
		}

		/// <summary>
		/// The page goes at CurrentPageIndex + 1. With no open file, or a null page, nothing
		/// changes and no undo step is recorded.
		/// </summary>
		public static void AddPage()
		{
			if (FileManager.Instance.CurrentFile != null)
			{
				var page = FileManager.Instance.CreateBlankPage(FileManager.Instance.CurrentFile,
					FileManager.Instance.CurrentFile.CurrentPageIndex + 1);
				if (page != null)
				{
					var pages = new System.Collections.Generic.List<PriviZo.PPTPage.PageInstance>();
					pages.Add(page);
					var operation = new UndoRedoPageAdd(FileManager.Instance.CurrentFile, pages);
					UndoRedoManager.Instance.AddOperation(operation);
				}
			}
		}

		public static void OpenDir(string filePath)
		{
			string dir = PathUtil.GetFileParentPath(filePath);
			System.Diagnostics.Process.Start("explorer.exe", dir); //打开指定路径下的文件夹  
		}

	}
}
