namespace PriviZo.PPTParse
{
    /// <summary>
    /// How a picture fill covers its area: stretched once or tiled.
    /// </summary>
    public enum RepeatType
    {
        Stretch,
        Tile,
    }
}
