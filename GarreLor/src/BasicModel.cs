/*
 * Describes one resource, either a request or a local resource, by a GUID or by a file path,
 * together with its LOD, style and category. Both public constructors pass their string through
 * IsGuid. A match fills ResourceId and leaves FilePath empty; any other string fills FilePath and
 * leaves ResourceId empty. The internal constructor rebuilds a model from a LocalResInfo,
 * reversing LocalResInfo's own BasicModel constructor, and Equals compares only a subset of the
 * fields.
 */
using System;
using System.Text.RegularExpressions;

namespace GarreLor
{
    public class BasicModel
    {
        /// <summary>
        /// Only the FileCategory constructor sets this; the obsolete constructor leaves it false.
        /// </summary>
        public bool ExactMatch;
        /// <summary>
        /// 组装资源存本地请求Model
        /// </summary>
        /// <param name="FilePath"></param>
        /// <param name="ResourceId"></param>
        /// <param name="LodValue"></param>
        /// <param name="styleValue"></param>
        [Obsolete("该接口即将弃用， 建议使用 public BasicModel(string param, LODValue LodValue, ResStyle styleValue, FileCategory category, bool exactMatch = false)")]
        public BasicModel(string param, LODValue LodValue = LODValue.LOD0, ResStyle styleValue = ResStyle.NONE, string category = "")
        {
            // Example: "1a2b3c4d-0000-1111-2222-333344445555" matches and becomes ResourceId,
            // while "Mod/chair.fbx" becomes FilePath.
            if (IsGuid(param))
            {
                ResourceId = param;
                FilePath = "";
            }
            else
            {
                FilePath = param;
                ResourceId = "";
            }

            Lod = LodValue;
            resStyle = styleValue;
            Version = "";
            // The category string is stored unchanged, so no enum mapping is applied on this path.
            Category = category;
            Platform = "";
        }

        public BasicModel(string param, LODValue LodValue, ResStyle styleValue, FileCategory category, bool exactMatch = false)
        {
            if (IsGuid(param))
            {
                ResourceId = param;
                FilePath = "";
            }
            else
            {
                FilePath = param;
                ResourceId = "";
            }

            Lod = LodValue;
            resStyle = styleValue;
            Version = "";

            // NONE maps to an empty category; any other value is stored as its enum name through
            // ToString.
            if (category == FileCategory.NONE)
            {
                Category = "";
            }
            else
            {
                Category = category.ToString();
            }

            ExactMatch = exactMatch;

            Platform = "";
        }

        /// <summary>
        /// FilePath falls back to m_SourceResPath when m_filePath is null or empty, so a
        /// LocalResInfo built from a path-only BasicModel gives that path back. Unlike the public
        /// constructors, this one copies md5, and ExactMatch stays false.
        /// </summary>
        internal BasicModel(LocalResInfo source)
        {
            ResourceId = source.m_ResourceId;
            md5 = source.m_md5;
            Lod = source.m_Lod;
            resStyle = source.m_resStyle;
            Category = source.m_Category;
            Platform = source.m_Platform;
            Version = source.m_Version;

            if (string.IsNullOrEmpty(source.m_filePath))
            {
                FilePath = source.m_SourceResPath;
            }
            else
            {
                FilePath = source.m_filePath;
            }
        }

        /// <summary>
        /// 资源路径
        /// </summary>
        public string FilePath { get; set; }
        /// <summary>
        /// 资源Guid
        /// </summary>
        public string ResourceId { get; set; }
        /// <summary>
        /// 资源LOD等级
        /// </summary>
        public LODValue Lod { get; set; }
        /// <summary>
        /// 资源风格
        /// </summary>
        public ResStyle resStyle { get; set; }
        /// <summary>
        /// 资源类别
        /// </summary>
        public string Category { get; set; }
        /// <summary>
        /// 资源md5(内部扩展属性)
        /// </summary>
        internal string md5 { get; set; }
        /// <summary>
        /// 资源平台(内部扩展属性)
        /// </summary>
        internal string Platform { get; set; }
        /// <summary>
        /// 资源版本(内部扩展属性)
        /// </summary>
        internal string Version { get; set; }

        /// <summary>
        /// FilePath, md5, Platform, Version and ExactMatch are not compared. Two path-only models
        /// (empty ResourceId) with the same Lod, style and category therefore count as equal
        /// whatever their paths are.
        /// </summary>
        internal bool Equals(BasicModel other)
        {
            if (ResourceId == other.ResourceId &&
                resStyle == other.resStyle &&
                Lod == other.Lod &&
                Category == other.Category)
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// 判断是否是Guid
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private bool IsGuid(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return false;
            }
            // Accepts only the bare 8-4-4-4-12 hex form, in either letter case. Braces,
            // parentheses or surrounding whitespace make the match fail because of the ^ and $
            // anchors.
            string pattern = "^[0-9a-f]{8}(-[0-9a-f]{4}){3}-[0-9a-f]{12}$";
            Regex reg = new Regex(pattern, RegexOptions.IgnoreCase);
            if (reg.Match(str).Success)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

    }

}
