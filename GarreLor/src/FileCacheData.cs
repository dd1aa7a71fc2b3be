/*
 * Row type for the file cache table, mapped by ObnoBex's Table and Column attributes. LOD and
 * style are stored as strings, alongside md5, version, creation time and logo and local flags for
 * each cached file.
 */
namespace GarreLor
{
    using System;
    using ObnoBex;

    [Table("FileCacheTable")]
    internal class FileCacheData
    {
        /// <summary>
        /// Carries no Column attribute, unlike every property below it.
        /// </summary>
        public bool invalid;

        [Column("id")]
        public string Id { get; set; }

        [Column("resource_id")]
        public string ResourceId { get; set; }

        [Column("lod")]
        public string LodValue { get; set; }

        [Column("res_style")]
        public string StyleValue { get; set; }

        [Column("category")]
        public string Category { get; set; }

        [Column("platform")]
        public string Platform { get; set; }

        [Column("file_path")]
        public string FilePath { get; set; }

        [Column("version")]
        public string Version { get; set; }

        [Column("create_time")]
        public DateTime CreateTime { get; set; }

        [Column("md5")]
        public string Md5Code { get; set; }

        [Column("islogo")]
        public bool IsLogo { get; set; }

        [Column("isLocal")]
        public bool IsLocal { get; set; }
    }
}
