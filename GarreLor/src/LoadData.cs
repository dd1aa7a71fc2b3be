/*
 * Describes one load request. It names the kind of resource to load and either a local path or a
 * resource id with LOD, style and category. It also carries completion and progress callbacks, a
 * priority flag and an always-request-newest flag. Every instance starts in LoadStatus.Waiting.
 */
using System;

namespace GarreLor
{
    public class LoadData
    {
        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="path">本地地址</param>
        /// <param name="loaderType">资源类型</param>
        /// <param name="dgLoadFinished">完成回调（可为空）</param>
        /// <param name="progressAction">进度回调（可为空）</param>
        /// <param name="important">是否优先加载</param>
        internal LoadData(LoaderResType loaderType, string path, bool important, DelegateLoadFinished dgLoadFinished = null, Action<LoadProgress> progressAction = null, bool isAlwaysNews = false, bool exactMatch = false)
        {
            // Path-based load: ResourceId and Category stay null, and Lod and resStyle keep their
            // enum defaults. The two constructors can therefore be told apart by whether Path or
            // ResourceId is set.
            LoaderType = loaderType;
            Path = path;
            DgLoadFinished = dgLoadFinished;
            // New requests always start as Waiting; LoadStatus is internal, so only this assembly
            // can change it.
            LoadStatus = LoadStatus.Waiting;
            ProgressAction = progressAction;
            Important = important;
            isAlwaysNew = isAlwaysNews;
            ExactMatch = exactMatch;
        }

        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="loaderType">加载资源类型</param>
        /// <param name="resourceId">资源ID</param>
        /// <param name="lodValue">资源等级</param>
        /// <param name="resourceStyle">资源风格</param>
        /// <param name="dgLoadFinished">完成回调（可空）</param>
        /// <param name="progressAction">进度回调（可空）</param>
        /// <param name="important">是否优先加载</param>
        /// <param name="category">资源类别</param>
        public LoadData(LoaderResType loaderType, string resourceId, LODValue lodValue, ResStyle resourceStyle, bool important, string category, bool isAlwaysNews = false, DelegateLoadFinished dgLoadFinished = null, Action<LoadProgress> progressAction = null, bool exactMatch = false)
        {
            // The parameter order differs from the path constructor: isAlwaysNews comes before the
            // callbacks here, so positional arguments for the two constructors do not line up.
            LoaderType = loaderType;
            ResourceId = resourceId;
            Lod = lodValue;
            resStyle = resourceStyle;
            DgLoadFinished = dgLoadFinished;
            LoadStatus = LoadStatus.Waiting;
            ProgressAction = progressAction;
            Important = important;
            isAlwaysNew = isAlwaysNews;
            // Category is a free string here; no FileCategory mapping is applied.
            Category = category;
            ExactMatch = exactMatch;
        }
        /// <summary>
        /// 资源ID
        /// </summary>
        public string ResourceId
        {
            get;
            set;
        }
        /// <summary>
        /// 资源Lod等级
        /// </summary>
        public LODValue Lod
        {
            get;
            set;
        }
        /// <summary>
        /// 资源风格
        /// </summary>
        public ResStyle resStyle
        {
            get;
            set;
        }
        /// <summary>
        /// 资源类别
        /// </summary>
        public LoaderResType LoaderType
        {
            get;
            set;
        }
        /// <summary>
        /// 资源路径
        /// </summary>
        public string Path
        {
            get;
            set;
        }
        /// <summary>
        /// 回调
        /// </summary>
        public DelegateLoadFinished DgLoadFinished
        {
            get;
            set;
        }
        /// <summary>
        /// 加载状态
        /// </summary>
        internal LoadStatus LoadStatus
        {
            get;
            set;
        }

        /// <summary>
        ///  进度回调
        /// </summary>
        public Action<LoadProgress> ProgressAction;

        /// <summary>
        /// 是否优先加载
        /// </summary>
        public bool Important
        {
            get;
            set;
        }

        /// <summary>
        /// 是否强行请求最新(不开放)
        /// </summary>
        public bool isAlwaysNew
        {
            get;
            set;
        }
        /// <summary>
        /// 资源类别
        /// </summary>
        public string Category
        {
            get;
            set;
        }
        /// <summary>
        /// 是否开发末尾匹配
        /// </summary>
        internal bool ExactMatch
        {
            // Internal, so outside callers can set it only through the constructors' exactMatch
            // argument.
            get;
            set;
        }
    }
}
