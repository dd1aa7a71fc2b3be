namespace SceneMgr
{
    /// <summary>
    /// What a scene node holds: NONE is an element built by the custom type factory from its
    /// build string, SOUND a sound whose build string is handed on as it is, ProjectData a scene
    /// theme's 3D scene whose build string is the theme's Guid.
    /// </summary>
    public enum SceneNodeType
    {
        NONE,
        SOUND,
        ProjectData
    }
}
