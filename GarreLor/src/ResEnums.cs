using HTTPClient;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GarreLor
{
    /// <summary>
    /// 素材日志类型
    /// </summary>
    internal enum LogType
    {
        /// <summary>
        /// 空
        /// </summary>
        NONE,

        /// <summary>
        /// 警告
        /// </summary>
        WARRNING,
        /// <summary>
        /// 错误
        /// </summary>
        ERROR,

    }
    /// <summary>
    /// 资源类型
    /// </summary>
    public enum LoaderResType
    {
        // 无
        None = 0,
        // 二维贴图
        Texture2D = 1,
        // 二维带透明贴图
        Texture2DAB = 2,
        // 游戏物体
        GameObject = 3,
        // 字体
        Font = 4,
        // 着色器
        Shader = 5,
        // 音频文件
        AudioClip = 6,
        // 动画
        Animation = 7,
        // ppt文件
        PPT = 8,
        // 视频文件
        Movie = 9,
        // 资源工程场景或子场景
        UnityScene = 10,
        // 内存流数据
        Buffer = 11,
        // 纯文本数据
        Text = 12,
        //动态资源
        ScriptableObject = 13,
        //体素地形
        VoxTerrain = 14,
        // SKinMaterial
        SkinMateria = 15,
        /// <summary>
        /// AnimationArray and the members after it carry no comment; Prefab and TextureList take
        /// implicit values 17 and 18, so inserting a member before them shifts both numbers.
        /// </summary>
        AnimationArray = 16,
        Prefab,
        TextureList,

    }
    /// <summary>
    /// Each size above NONE is a smaller or larger rendition of the same preview image; the byte
    /// figures in the member comments are approximate targets, not enforced limits.
    /// </summary>
    public enum LogoSize
    {
        /// <summary>
        /// 原图
        /// </summary>
        NONE,
        /// <summary>
        /// 换成PNG的原图（7~10k左右）
        /// </summary>
        Size0,
        /// <summary>
        /// 30k左右
        /// </summary>
        Size1,
        /// <summary>
        /// 60k左右
        /// </summary>
        Size2,
        /// <summary>
        /// 120k左右
        /// </summary>
        Size3,
        /// <summary>
        /// 120k左右
        /// </summary>
        Size4,

    }
    /// <summary>
    /// 资源文件
    /// </summary>
    public enum LogoType
    {
        /// <summary>
        /// 部件预览图
        /// </summary>
        PartResPreview,
        /// <summary>
        /// 缩略图
        /// </summary>
        Thumb,
        /// <summary>
        /// 内容图
        /// </summary>
        Preview,
        /// <summary>
        /// GIF预览图
        /// </summary>
        GIF
    }
    /// <summary>
    /// 操作系统
    /// </summary>
    internal enum Platform
    {
        /// <summary>
        /// 空
        /// </summary>
        NONE = 0,
        /// <summary>
        /// WIN操作系统
        /// </summary>
        WINDOWS,
        /// <summary>
        /// 安卓操作系统
        /// </summary>
        ANDROID,
        /// <summary>
        /// iOS操作系统
        /// </summary>
        IOS,
        /// <summary>
        /// 浏览器环境
        /// </summary>
        WEB,
        /// <summary>
        /// PS4平台
        /// </summary>
        PS4,
        /// <summary>
        /// 跨平台
        /// </summary>
        CROSS,
    }

    /// <summary>
    /// Members have implicit values from 0 (NONE) to 7 (Original), so reordering them changes
    /// any stored or transmitted style number.
    /// </summary>
    public enum ResStyle
    {
        /// <summary>
        /// 空
        /// </summary>
        NONE,
        /// <summary>
        /// 二等构件场风格
        /// </summary>
        TwiceElement,
        /// <summary>
        /// 皮克斯风格
        /// </summary>
        Pixar,
        /// <summary>
        /// 水墨风格
        /// </summary>
        InkPaintingStyle,
        /// <summary>
        /// 卡通风格
        /// </summary>
        Poto,
        /// <summary>
        /// 写实风格
        /// </summary>
        Realistic,
        /// <summary>
        /// 写实风格 升级版
        /// </summary>
        Realistic2019,
        /// <summary>
        /// The file's own style, as imported
        /// </summary>
        Original
    }
    /// <summary>
    /// 资源类别
    /// </summary>
	internal enum ResType
    { 
        /// <summary>
        /// 预制文件
        /// </summary>
		PreFile=0,
		/// <summary>
		/// FILE sits between PreFile and LOGO with explicit value 1; the explicit numbering keeps
		/// these values stable if members are reordered.
		/// </summary>
		FILE=1,
        /// <summary>
        /// 预览图
        /// </summary>
		LOGO=2,
		/// <summary>
		/// URL is explicitly 3, following LOGO at 2.
		/// </summary>
		URL=3
	}
    /// <summary>
    /// 资源下载的状态
    /// </summary>
    public enum ResDownloadStatus
    {
        /// <summary>
        /// Members have implicit values 0 to 6 in the listed order; code comparing or persisting
        /// these numbers depends on that order.
        /// </summary>
        UnKnow,//未知状态
        Request,//已经请求
        Stop,//已经停止下载
        Pause,//已经暂停下载
        Continue,//已经继续下载
        Success,//下载成功
        Failded//下载失败
    }
    /// <summary>
    /// 资源错误码
    /// </summary>
    public enum ResFactoryErrorCode
    {
        /// <summary>
        /// 无
        /// </summary>
        NONE,
        /// <summary>
        /// 参数错误
        /// </summary>
        ParameterError = 801,
        /// <summary>
        /// 资源未找到
        /// </summary>
        ResourceNotFound = 804,
        /// <summary>
        /// 下载错误
        /// </summary>
        DownLoadError = 806,
        /// <summary>
        /// 网络错误
        /// </summary>
        NetError = 404
    }

    /// <summary>
    /// Callers receive the collected local resource list together with an error message string in a
    /// single callback.
    /// </summary>
    public delegate void LocalResourcesInfoAddFinishs(System.Collections.Generic.List<LocalResInfo> listLocalResInfo, string errMsg);
}
