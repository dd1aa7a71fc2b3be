namespace PriviZo.FlyingText3D
{
    public static class CmdRichText
    {
        /// <summary>
        /// 用户输入的文本（没有富文本标签时原样返回）
        /// </summary>
        public static string DeEncodeUserTag(string text)
        {
            return text ?? string.Empty;
        }
    }
}
