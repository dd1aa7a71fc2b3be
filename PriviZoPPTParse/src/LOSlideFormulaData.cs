namespace PriviZo.PPTParse
{
    /// <summary>
    /// A formula, drawn from its binary drawing unless the editor skips it.
    /// </summary>
    public class LOSlideFormulaData : LOSlideItemData, IBinaryInfo
    {
        public bool mathSkip;
        public string BinaryData { get; set; }
    }
}
