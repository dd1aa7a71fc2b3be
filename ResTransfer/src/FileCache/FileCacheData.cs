namespace ResTransfer.FileCache
{
    using ResTransfer.SQL;

    /// <summary>
    /// 缓存数据类
    /// </summary>
    [Table("FileCacheTable")]
    public class FileCacheData
    {
        /// <summary>
        /// 编号
        /// </summary>
        [Column("id")]
        public string Id { get; set; }

        /// <summary>
        /// 资源编号
        /// </summary>
        [Column("resource_id")]
        public string ResourceId { get; set; }

        /// <summary>
        /// 资源TAG
        /// </summary>
        [Column("filetag")]
        public string FileTag { get; set; }

        /// <summary>
        /// 资源大小
        /// </summary>
        [Column("size")]
        public string size { get; set; }

        /// <summary>
        /// 文件路径
        /// </summary>
        [Column("file_path")]
        public string FilePath { get; set; }

        /// <summary>
        /// md5
        /// </summary>
        [Column("md5")]
        public string md5 { get; set; }

        /// <summary>
        /// 创建 时间
        /// </summary>
        [Column("create_time")]
        public string CreateTime { get; set; }

        /// <summary>
        /// logo缓存标识
        /// </summary>
        [Column("islogo")]
        public bool IsLogo { get; set; }

        /// <summary>
        /// 缓存失效
        /// </summary>
        public bool invalid = false;
    }
}
