using System.Collections.Generic;

namespace GarreLor
{
    /// <summary>
    /// 基础数据，上报数据的基础数据
    /// </summary>
    public class DataInfo
    {
        /// <summary>
        /// 初始化（主要是处理默认错误码）
        /// </summary>
        public DataInfo()
        {
            // Only ErrorCode is set here; ResourceID, LocalPath and ErrorMsg stay null.
            ErrorCode = ResFactoryErrorCode.NONE;
        }
        /// <summary>
        /// VLAB模型 GUID
        /// </summary>
        public string ResourceID
        {
            get;
            set;
        }
        /// <summary>
        /// 模型 本地完整路径
        /// </summary>
        public string LocalPath
        {
            get;
            set;
        }
        /// <summary>
        /// 错误信息，上报日志需要的一个数据
        /// </summary>
        public string ErrorMsg
        {
            get;
            set;
        }

        /// <summary>
        /// 错误码
        /// </summary>
        public ResFactoryErrorCode ErrorCode
        {
            get;
            set;
        }

        // 构造数据记录类
        public DataInfo(string resourceID, string localPath, string errMsg) 
        {
            // ErrorMsg is stored, but ErrorCode stays NONE, so callers must set the code
            // separately.
            ResourceID = resourceID;
            LocalPath = localPath;
            ErrorMsg = errMsg;
            ErrorCode = ResFactoryErrorCode.NONE;
        }
        /// <summary>
        /// 记录ID
        /// </summary>
        internal string Id
        {
            // Not set by either constructor.
            get;
            set;
        }
    }

    /// <summary>
    /// 批量接口完成数据记录集
    /// </summary>
    public class ContinueDatas
    {
        /// <summary>
        /// 批量请求不成功，返回给外部数据
        /// </summary>
        public List<DataInfo> DataInfos = new List<DataInfo>(); 
        /// <summary>
        /// 批量请求不成功的时候的错误信息
        /// </summary>
        public string Error
        {
            // Null until assigned. DataInfos always starts as an empty list rather than null.
            get;
            set;
        }
    }
}
