namespace PriviZo.Form
{
    /// <summary>
    /// 连续的行或列范围（含两端）
    /// </summary>
    public struct IntRangeInfo
    {
        public int startIndex;
        public int endIndex;

        public IntRangeInfo(int start, int end)
        {
            startIndex = start;
            endIndex = end;
        }
    }
}
