namespace SceneMgr
{
    /// <summary>
    /// What a scene node holds: NONE is an element built by the custom type factory from its
    /// build string, SOUND a sound whose build string is handed on as it is.
    /// </summary>
    public enum SceneNodeType
    {
        NONE,
        SOUND
    }
}
