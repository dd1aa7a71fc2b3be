/*
 * Carries one parsed source file's id, path, PPT-import flag and page indices, which start at -1.
 */
namespace SylaTec.LO
{
    /// <summary>
    /// 在线编辑承载解析信息
    /// </summary>
    internal class LOParseInfo
    {
        public string fileId;
        public string filePath; //原文件l路径（xml,xnode）
        public bool isImportPPT;
        public int pageIndex = -1;
        public int prevPageIndex = -1;
    }
}
