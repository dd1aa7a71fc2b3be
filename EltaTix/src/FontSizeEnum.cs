using System.ComponentModel;

namespace EltaTix
{
    /// <summary>
    /// The font sizes of the toolbar's size list; each description is the size in points.
    /// </summary>
    public enum FontSizeEnum
    {
        [Description("8")]
        Size8,
        [Description("9")]
        Size9,
        [Description("10")]
        Size10,
        [Description("10.5")]
        Size10_5,
        [Description("11")]
        Size11,
        [Description("12")]
        Size12,
        [Description("14")]
        Size14,
        [Description("16")]
        Size16,
        [Description("18")]
        Size18,
        [Description("20")]
        Size20,
        [Description("24")]
        Size24,
        [Description("28")]
        Size28,
        [Description("32")]
        Size32,
        [Description("36")]
        Size36,
        [Description("40")]
        Size40,
        [Description("44")]
        Size44,
        [Description("48")]
        Size48,
        [Description("54")]
        Size54,
        [Description("60")]
        Size60,
        [Description("66")]
        Size66,
        [Description("72")]
        Size72,
        [Description("80")]
        Size80,
        [Description("88")]
        Size88,
        [Description("96")]
        Size96
    }
}
