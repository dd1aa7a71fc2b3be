/*
 * Turns a JSON build parameter into a file display element: the string is converted to FileData,
 * wrapped in a FileInstance, created under the given parent object, and returned.
 */
using System;
using Autofac;
using UnityEngine;
using PriviZo.PPTFile;
using PriviZo.DataProvider.BaseData;
using PriviZo.DataProvider.DataConvert;

namespace PriviZo.PPTFilePlugin
{
	/// <summary>
	/// 文件展示元素工厂
	/// </summary>
	[Register(Singleton = true, As = typeof(CalsaVoCommon.IElementFactory), Key = "PPTFile")]
	public class FileFactory : CalsaVoCommon.IElementFactory
	{
		public BaseInstance Create (string buildParam, GameObject parent)
		{
			// Null or empty input is rejected before any JSON conversion is tried.
			if (string.IsNullOrEmpty (buildParam))
				throw new ArgumentNullException ("buildParam");

			FileInstance fileInstance = new FileInstance (DataConvertUtility.ConvertJsonStringToInstance<FileData> (buildParam));
			fileInstance.Create (parent);
			return fileInstance;
		}
	}
}
