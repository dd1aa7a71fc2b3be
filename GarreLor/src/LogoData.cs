/*
 * Types for watermarked downloads. LogoCacheData is a cache-table row mapped with ObnoBex
 * attributes, and LogoModel names which watermark to apply to which resource. DownLoadLogoData
 * reports the outcome, and DelegateLogoData keeps a DownloadData together with its LogoModel until
 * a logo callback runs.
 */
using System;
using ObnoBex;

namespace GarreLor
{
    [Table("LogoCacheTable")]
    internal class LogoCacheData
    {
        /// <summary>
        /// Carries no Column attribute, like FileCacheData.invalid.
        /// </summary>
        public bool invalid;
        [Column("id")]
        public string Id { get; set; }
        [Column("resource_id")]
        public string ResourceId { get; set; }             
        [Column("logo_path")]
        public string LogoPath { get; set; }        
        /// <summary>
        /// The logo type, camera position, LOD and size are stored as strings and not as enums.
        /// </summary>
        [Column("logo_type")]
        public string LogoType { get; set; }                    
        [Column("camera_pos")]
        public string CameraPos { get; set; }
        [Column("lod")]
        public string LodValue { get; set; }
        [Column("create_time")]
        public DateTime CreateTime { get; set; }
        [Column("size_value")]
        public string ImageSizeValue { get; set; }
        [Column("version")]
        public string Version { get; set; }
    }


    public class LogoModel
    {
        /// <summary>
        /// This overload sets ImageSizeValue to ImageSize.None, so ImageSizeModel.GetImageSize
        /// yields an empty suffix for it.
        /// </summary>
        public LogoModel(string resourceID, LogoType logoType, CameraPos cameraPosition, LogoSize sizeValue, bool isAlwaysNews = false)
        {
            ResourceID = resourceID;
            MultiLogoType = logoType;
            CameraPosition = cameraPosition;
            SizeValue = sizeValue;
            ImageSizeValue = ImageSize.None;
            isAlwaysNew = isAlwaysNews;
        }
        
        /// <summary>
        /// Same as the overload above but with an explicit image size; DownloadInfo.EqualsLogoModel
        /// ignores ImageSizeValue and isAlwaysNew when matching logos.
        /// </summary>
        public LogoModel(string resourceID, LogoType logoType, CameraPos cameraPosition, LogoSize sizeValue, ImageSize sizeImage, bool isAlwaysNews = false)
        {
            ResourceID = resourceID;
            MultiLogoType = logoType;
            CameraPosition = cameraPosition;
            SizeValue = sizeValue;
            ImageSizeValue = sizeImage;
            isAlwaysNew = isAlwaysNews;
        }

        public string ResourceID { get; set; }

        /// <summary>
        /// 水印类型
        /// </summary>
        public LogoType MultiLogoType { get; set; }

        /// <summary>
        /// 镜头方向清单值
        /// </summary>
        public CameraPos CameraPosition { get; set; }

        /// <summary>
        /// 设置尺寸 清单值
        /// </summary>
        public LogoSize SizeValue { get; set; }

        /// <summary>
        /// 是否强行请求最新(不开放
        /// </summary>
        public bool isAlwaysNew { get; set; }

        public ImageSize ImageSizeValue { get; set; }
    }
    /// <summary>
    /// 返回加了水印之后的数据
    /// </summary>
    public class DownLoadLogoData
    {
        /// <summary>
        /// Because the constructors are internal, outside code can receive these objects but cannot
        /// create them.
        /// </summary>
        internal DownLoadLogoData()
        {
        }
        internal DownLoadLogoData(LogoModel model, string taskid)
        {
            logoModel = model;
            taskID = taskid;
        }
        /// <summary>
        /// 错误信息
        /// </summary>
        public string ErrorMsg { get; set; }
        /// <summary>
        /// 加水印破裂纳闷和资料路径
        /// </summary>
        public string LocalPath { get; set; }
        /// <summary>
        /// 上报的内容
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 原始数据部分
        /// </summary>
        public LogoModel logoModel { get; set; }

        /// <summary>
        /// Internal, so the task id stays hidden from code outside the assembly.
        /// </summary>
        internal string taskID { get; set; }
    }
    /// <summary>
    /// 用于logo回调之前讲原始数据保存起来的类
    /// </summary>
    internal class DelegateLogoData
    {
        public DelegateLogoData(DownloadData Infodata, LogoModel logoModel)
        {
            // Both references are stored as given, so changes made to the DownloadData after this
            // point are visible when the callback reads it.
            this.data = Infodata;
            this.logoModel = logoModel;
        }
        /// <summary>
        /// 水印基本数据部分
        /// </summary>
        public LogoModel logoModel{ get; set; }
        /// <summary>
        /// 下载数据部分
        /// </summary>
        public DownloadData data { get; set; }
    }

}
