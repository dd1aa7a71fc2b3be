using LordeMex;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace EltaTix
{
	/// <summary>
	/// 界面语言设置
	/// </summary>
	class LanguageSetting
	{
		/// <summary>
		/// 语言文本
		/// </summary>
		public static Dictionary<LanguageType, string> LanguageDic = new Dictionary<LanguageType, string>()
		{
			{LanguageType.SimplifiedChinese,"简体中文" },
			{LanguageType.TraditionalChinese,"繁體中文" },
			{LanguageType.English,"English" },
		};
	}

	/// <summary>
	/// 资源区域设置
	/// </summary>
	public class ResourceSetting
	{
		/// <summary>
		/// 资源区域文本
		/// </summary>
		public static Dictionary<ResourceType, string> ResourceDic = new Dictionary<ResourceType, string>()
		{
		    { ResourceType.China, "中国" }
        };
	}
}
