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
    }
}
