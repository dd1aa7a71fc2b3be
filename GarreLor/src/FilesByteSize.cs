/*
 * Result types for a size query. FilesByteSize carries a total, an error message and the
 * per-resource SingleModelSize entries, each holding an id, a byte count and its own error text.
 */
using System.Collections.Generic;

namespace GarreLor
{
    /// <summary>
    /// 多个资源的总数据量
    /// </summary>
    public class FilesByteSize
    {
        public FilesByteSize(double totalBytesSize, string error, List<SingleModelSize> models)
        {
            // The list reference is stored as passed, so later changes the caller makes to that
            // list show up here.
            TotalBytesSize = totalBytesSize;
            ErrorMsg = error;
            listModels = models;
        }
        /// <summary>
        /// 每个资源的数据量
        /// </summary>
        public List<SingleModelSize> listModels { get; set; }
        /// <summary>
        /// 错误信息
        /// </summary>
        public string ErrorMsg { get; set; }
        /// <summary>
        /// 总数据量
        /// </summary>
        public double TotalBytesSize { get; set; }
    }

    /// <summary>
    /// 获取单个资源的数据量
    /// </summary>
    public class SingleModelSize
    {
        public SingleModelSize(string resourceID, double bytes, string error)
        {
            ResourceID = resourceID;
            Bytes = bytes;
            Error = error;
        }
        /// <summary>
        /// 当前资源的数据量
        /// </summary>
        public double Bytes { get; set; }
        /// <summary>
        /// 资源ID
        /// </summary>
        public string ResourceID { get; set; }
        /// <summary>
        /// 错误信息
        /// </summary>
        public string Error { get; set; }
    }
}
