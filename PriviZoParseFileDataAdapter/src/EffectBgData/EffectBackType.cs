namespace PriviZo.ParseFileDataAdapter.EffectBgData
{
    /// <summary>
    /// The background a parsed text box gets: none, or a plain coloured rectangle.
    /// </summary>
    public enum EffectBackType
    {
        None,
        PlainColorRect,
    }
}
