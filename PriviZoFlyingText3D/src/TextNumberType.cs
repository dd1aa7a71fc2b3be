namespace PriviZo.FlyingText3D
{
    public enum TextNumberType
    {
        None,
        NumDot,
        RightParenthesisNumerLowercase,
        CircleNumer,
        AlphabeticLowercase,
        AlphabeticCapital,
        RomanNumeral,
        ChineseNumerals,
        Symbol,
        NotSet = None
    }
}
