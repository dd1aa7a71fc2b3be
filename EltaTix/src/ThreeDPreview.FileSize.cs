namespace EltaTix
{
    public partial class ThreeDPreview
    {
        /// <summary>
        /// 文件大小的显示文本，与资源列表一致
        /// </summary>
        private string FileSizeToString(long size)
        {
            return StrHelper.GenSizeStr(size);
        }
    }
}
