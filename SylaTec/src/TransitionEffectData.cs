using System.Collections.Generic;
using PriviZo.TransitionEffect;

namespace SylaTec
{

    //效果数据存储类
    public class TransitionEffectData
    {
        /// <summary>
        /// Transition entries; an entry's EffectDataKey is meant to pick its data from EffectDatas.
        /// </summary>
        public List<TransitionData> TransitionDatas;
        public EffectData EffectDatas;
    }

    public class EffectData
    {
        /// <summary>
        /// Effect data for each effect kind, keyed by string.
        /// </summary>
        public Dictionary<string, CustomRadialBlurEffect.CustomRadialBlurEffectData> RadialBlurEffectDatas;
        public Dictionary<string, CustomTwoDFadeEffect.CustomTwoDFadeEffectData> TwoDFadeEffectDatas;
    }

    /// <summary>
    /// 转场效果数据类
    /// </summary>
    public class TransitionData
    {
        /// <summary>
        /// 效果ID
        /// </summary>
        public int EffectID;

        /// <summary>
        /// 效果数据的key
        /// </summary>
        public string EffectDataKey;

        /// <summary>
        /// 浏览区图片地址
        /// </summary>
        public string ThumbImagePath;

        /// <summary>
        /// 编辑区图片地址
        /// </summary>
        public string PicImage;

        /// <summary>
        /// 效果类型 0=文件中自带 1=ExportFromEffectFactory导出 2=系统中的默认效果
        /// </summary>
        public int EffectType;

        /// <summary>
        /// 效果播放时间
        /// </summary>
        public float Duration = 0.6f;

        /// <summary>
        /// 标签
        /// </summary>
        public List<string> Tags;

        /// <summary>
        /// 所属主题种类
        /// </summary>
        public string ThemeType;

        /// <summary>
        /// 所属主题名称
        /// </summary>
        public string ThemeText = string.Empty;

        /// <summary>
        /// 效果数据
        /// </summary>
        public object Data;

        /// <summary>
        /// item显示时的次序
        /// </summary>
        public int ShowIndex;

        /// <summary>
        /// 是否是默认特效
        /// </summary>
        public bool IsDefault;

        /// <summary>
        /// 本地效果缓存，用于恢复资源回收后的本地资源
        /// </summary>
        public string ForwardMediaPath;

        /// <summary>
        /// 本地效果缓存，用于恢复资源回收后的本地资源
        /// </summary>
        public string ReverseMediaPath;

        /// <summary>
        /// 是否标记为新
        /// </summary>
        public bool isNew;


        /// <summary>
        /// 过度特效参数文件名1
        /// </summary>
        public string XmlPath1;
        /// <summary>
        /// 过度特效参数文件名2
        /// </summary>
        public string XmlPath2;
        /// <summary>
        /// 过度特效参数文件名3
        /// </summary>
        public string XmlPath3;
        /// <summary>
        /// 过度特效参数文件名4
        /// </summary>
        public string XmlPath4;

    }
}
