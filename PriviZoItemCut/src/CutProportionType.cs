namespace PriviZo.ItemCut
{
    /// <summary>
    /// The width to height ratio a crop in proportion keeps.
    /// </summary>
    public enum CutProportionType
    {
        None = 0,
        InOriginImage,
        InOneByOne,
        InFourByThree,
        InSixteenByNine,

        // The names the editor's cut menus use for the same proportions.
        Original = InOriginImage,
        Original_size = InOriginImage,
        原始比例 = InOriginImage,
        ByItemRatio = InOriginImage,
        Follow1_1 = InOneByOne,
        Size_1_1 = InOneByOne,
        Follow4_3 = InFourByThree,
        Size_4_3 = InFourByThree,
        Follow16_9 = InSixteenByNine,
        Size_16_9 = InSixteenByNine,
    }
}
