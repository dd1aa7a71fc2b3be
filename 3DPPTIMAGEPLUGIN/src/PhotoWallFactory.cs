/*
 * Creates a PhotoWallComp from a JSON build string. Each resource id in ResFiles is turned into a
 * file path in ImgPathList before the component is created under the parent. Both component fields
 * receive the same data object.
 */
using System;
using PriviZo.DataProvider.BaseData;
using CalsaVoCommon;
using _3DPPT_IMAGE;
using Tomato.ObjectExtensionMethodsFramework;
using UnityEngine;
using PriviZo.DataProvider.DataConvert;
using Autofac;
using GarreLor;
using System.Collections.Generic;

namespace _3DPPT_IMAGE_PLUGIN
{
	[Register(Singleton = true, As = typeof(IElementFactory), Key = "PhotoWallComp")]
	public class PhotoWallFactory : IElementFactory
	{
		public BaseInstance Create (string buildParam, GameObject parent)
		{
			if ( string.IsNullOrEmpty (buildParam ) ) {
				throw new ArgumentNullException ( "buildParam" );
			}
			if ( parent == null ) {
				throw new ArgumentNullException ( "parent" );
			}
			ItemDataPhotoWall vItemData = DataConvertUtility.ConvertJsonStringToInstance<ItemDataPhotoWall> ( buildParam );
			PhotoWallComp comp;
			// When ResFiles is null or empty, ImgPathList is left as deserialized. Otherwise it is
			// rebuilt so its paths line up by index with ResFiles; for example, three ids give
			// three paths in the same order.
			if ( vItemData.ResFiles != null && vItemData.ResFiles.Count > 0 ) {
				if ( vItemData.ImgPathList == null ) {
					vItemData.ImgPathList = new List<string> ();
				} else {
					// Clearing drops any paths carried in the JSON, so they are not mixed with the
					// resolved ones.
					vItemData.ImgPathList.Clear ();
				}
				for ( int i = 0; i < vItemData.ResFiles.Count; i++ ) {
					string absPath = ResFactory.Instance.GetFilePathByResourceId ( vItemData.ResFiles [i], string.Empty, string.Empty, string.Empty );
					vItemData.ImgPathList.Add ( absPath );
				}
			
			}
			
			comp = new PhotoWallComp ();
			// The same ItemDataPhotoWall object is assigned to both Data and itemDataPhotoWall
			// before Create runs.
			comp.Data = vItemData;
			comp.itemDataPhotoWall = vItemData;
			comp.Create ( parent );
			return comp;
			
		}
	}
}
