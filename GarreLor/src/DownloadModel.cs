/*
 * Public request that describes one resource to download by GUID, LOD, style and category, with an
 * optional exact-style-match flag.
 */
using System;

namespace GarreLor
{
    public class DownloadModel
    {
        /// <summary>
        /// Only the FileCategory constructor sets this; the obsolete and parameterless constructors
        /// leave it false.
        /// </summary>
        public bool ExactMatch;
        internal bool bPreDownUseReturnRes;

        /// <summary>
        /// Leaves every property null or at its default, for callers that fill them in one by one.
        /// </summary>
        public DownloadModel()
        {
        }
        /// <summary>
        /// 资源下载请求
        /// </summary>
        /// <param name="resourceId">资源Guid</param>
        /// <param name="LodValue">Lod等级</param>
        /// <param name="styleValue">资源风格</param>
        /// <param name="category">资源类型</param>
        [Obsolete("该接口即将弃用, 建议使用:DownloadModel(string resourceId, LODValue LodValue, ResStyle styleValue, FileCategory category, bool exactMatch = false)")]
        public DownloadModel(string resourceId, LODValue LodValue = LODValue.LOD0, ResStyle styleValue = ResStyle.NONE, string category = "")
        {
            ResourceId = resourceId;
            Lod = LodValue;
            resStyle = styleValue;
            // The category string is kept as given; no enum mapping happens here.
            VrLifeCategory = category;
        }

        public DownloadModel(string resourceId, LODValue LodValue, ResStyle styleValue, FileCategory category, bool exactMatch = false)
        {
            ResourceId = resourceId;
            Lod = LodValue;
            resStyle = styleValue;

            // NONE becomes an empty category and other values become their enum name, the same
            // mapping as BasicModel's FileCategory constructor.
            if (category == FileCategory.NONE)
            {
                VrLifeCategory = "";
            }
            else
            {
                VrLifeCategory = category.ToString();
            }

            ExactMatch = exactMatch;
        }


        /// <summary>
        /// No constructor here sets this.
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 资源Guid
        /// </summary>
        public string ResourceId { get; set; }
        /// <summary>
        /// 资源类别
        /// </summary>
        public string VrLifeCategory { get; set; }
        /// <summary>
        /// 资源LOD等级
        /// </summary>
        public LODValue Lod { get; set; }
        /// <summary>
        /// 资源风格
        /// </summary>
        public ResStyle resStyle { get; set; }
        /// <summary>
        /// 批量进度回调(内部属性)
        /// </summary>
        internal Action<DownloadProgress> progressAction { get; set; }

    }
}
