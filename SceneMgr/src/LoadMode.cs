namespace SceneMgr
{
    /// <summary>
    /// A scene read from a package stays NONE until its mode is set to LOAD, which builds its nodes.
    /// </summary>
    public enum LoadMode
    {
        NONE,
        LOAD
    }
}
