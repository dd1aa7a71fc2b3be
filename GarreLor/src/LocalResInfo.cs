using System.IO;

namespace GarreLor
{
    public class LocalResInfo
    {
        /// <summary>
        /// Sets only the path, LOD and style; the id, md5, category and platform stay null.
        /// </summary>
        internal LocalResInfo(string filePath, LODValue lod, ResStyle resStype)
        {
            m_filePath = filePath;
            m_Lod = lod;
            m_resStyle = resStype;
        }

        /// <summary>
        /// The source FilePath goes into m_SourceResPath while m_filePath stays null, and md5 is
        /// not copied.
        /// </summary>
        internal LocalResInfo(BasicModel source)
        {
            m_ResourceId = source.ResourceId;
            m_SourceResPath = source.FilePath;
            m_Lod = source.Lod;
            m_resStyle = source.resStyle;
            m_Category = source.Category;
            m_Platform = source.Platform;
            m_Version = source.Version;
            m_bDuplicate = false;
        }
        /// <summary>
        /// 资源ID
        /// </summary>
        public string m_ResourceId { get; set; }
        /// <summary>
        /// 资源LOD等级
        /// </summary>
        public LODValue m_Lod { get; set; }
        /// <summary>
        /// 风格
        /// </summary>
        public ResStyle m_resStyle { get; set; }
        /// <summary>
        /// 资源类别
        /// </summary>
        public string m_Category { get; set; }
        /// <summary>
        /// 平台
        /// </summary>
        public string m_Platform { get; set; }
        /// <summary>
        /// 资源版本
        /// </summary>
        internal string m_Version { get; set; }
        /// <summary>
        /// 本地完整路径
        /// </summary>
        public string m_filePath { get; set; }
        /// <summary>
        /// 非guid资源路径
        /// </summary>
        public string m_SourceResPath { get; set; }
        /// <summary>
        /// md5码
        /// </summary>
        internal string m_md5 { get; set; }
        /// <summary>
        /// 是否是重复资源
        /// </summary>
        public bool m_bDuplicate { get; set; }

        /// <summary>
        /// True only when both files exist on disk, their md5 values match and their extensions
        /// match exactly. Two null md5 values also count as a match. The extension starts at the
        /// last dot, so "a.tar.gz" gives ".gz".
        /// </summary>
        internal bool Equal(LocalResInfo other)
        {
            if (File.Exists(m_filePath) && File.Exists(other.m_filePath))
            {
                string thisExstr = GetFileExtension.GetExtensionName(m_filePath);
                string otherExstr = GetFileExtension.GetExtensionName(other.m_filePath);

                if (m_md5 == other.m_md5 && thisExstr.CompareTo(otherExstr) == 0)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
