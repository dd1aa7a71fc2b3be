/*
 * Turns a JSON build string into an ItemMathComp under the given parent. The arguments are
 * checked, the string is deserialized to ItemDataMath, and a non-empty ResFile id is resolved into
 * AbsolutePath. The component is then built from that data.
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
	[RegisterAttribute(Singleton = true, As = typeof(IElementFactory), Key="ItemMathComp")]
	public class MathFactory : IElementFactory
	{
		public BaseInstance Create(string buildParam, UnityEngine.GameObject parent)
		{
			// An empty string is rejected just like null, and both raise ArgumentNullException.
			if (string.IsNullOrEmpty(buildParam))
			{
				throw new ArgumentNullException("buildParam");
			}
			if (parent == null)
			{
				throw new ArgumentNullException("parent");
			}
			ItemDataMath vItemData = DataConvertUtility.ConvertJsonStringToInstance<ItemDataMath>(buildParam);
			ItemMathComp vMathComp;
			
			// Without a ResFile id, AbsolutePath stays as deserialized and no resource lookup is
			// made.
			if (!string.IsNullOrEmpty(vItemData.ResFile))
			{
				var abpath = ResFactory.Instance.GetFilePathByResourceId(vItemData.ResFile, string.Empty, string.Empty, string.Empty);
				vItemData.AbsolutePath = abpath;
			}
			
			vMathComp = new ItemMathComp(vItemData);
			vMathComp.Create(parent);
			return vMathComp;
			
		}
	}
}
