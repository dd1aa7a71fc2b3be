/*
 * Builds an image element from a JSON build string. It checks both arguments, deserializes the
 * string into ItemDataImage, and resolves a non-empty ResFile resource id into AbsolutePath
 * through ResFactory. It then constructs ItemImageComp from that data and creates it under the
 * parent.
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
namespace _3DPPT_IMAGE_PLUGIN
{
	[RegisterAttribute(Singleton = true, As = typeof(IElementFactory), Key="ItemImageComp")]
	public class ImageFactory : IElementFactory
	{
		public BaseInstance Create(string buildParam, UnityEngine.GameObject parent)
		{
			if (string.IsNullOrEmpty(buildParam))
			{
				throw new ArgumentNullException("buildParam");
			}
			if (parent == null)
			{
				throw new ArgumentNullException("parent");
			}
			ItemDataImage vItemData = DataConvertUtility.ConvertJsonStringToInstance<ItemDataImage>(buildParam);
			ItemImageComp vMathComp;
			// AbsolutePath is assigned only when ResFile is non-empty; otherwise it keeps whatever
			// deserialization produced.
			if (!string.IsNullOrEmpty(vItemData.ResFile))
			{
				string abpath = ResFactory.Instance.GetFilePathByResourceId(vItemData.ResFile, string.Empty,string.Empty,string.Empty);
				vItemData.AbsolutePath = abpath;
			}
			
			vMathComp = new ItemImageComp(vItemData);
			// Create runs only after the data is complete, so the resolved path is already in
			// place when the component is built.
			vMathComp.Create(parent);
			return vMathComp;
			
		}
	}
}
