/*
 * Reports which resource ids a photo wall element uses by returning the ResFiles of its
 * ItemDataPhotoWall.
 */
using System;
using PriviZo.DataProvider.BaseData;
using CalsaVoCommon;
using _3DPPT_IMAGE;
using Tomato.ObjectExtensionMethodsFramework;
using System.Collections.Generic;
using Autofac;

namespace _3DPPT_IMAGE_PLUGIN
{
	[Register (Singleton = true, As = typeof(IResourceElement), Key = "PhotoWallComp")]
	public class PhotoWallResourceElement: IResourceElement
	{
		public List<string> GetElementRes (BaseData itemData)
		{
			if (itemData == null) {
				throw new ArgumentNullException("itemData");
			}
			if (itemData is ItemDataPhotoWall) {
				return (itemData as ItemDataPhotoWall).ResFiles;
			} else {
				// Any other BaseData subtype raises ArgumentException instead of yielding an empty
				// list.
				throw new ArgumentException("itemData");
			}
		}
	}
}
