namespace PriviZo.PPTParse
{
    /// <summary>
    /// The kind of a slide animation.
    /// </summary>
    public enum AnimType
    {
        ENTRANCE,
        EMPHASIS,
        EXIT,
        MOTIONPATH,

        Entrance = ENTRANCE,
        Emphasis = EMPHASIS,
        Exit = EXIT,
        Motionpath = MOTIONPATH,
    }
}
