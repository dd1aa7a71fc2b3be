namespace drabeNia.Common
{
    /// <summary>
    /// The kinds of asset AssetCacheManager.Load can read.
    /// </summary>
    public enum ResType
    {
        Texture2D,
        GameObject,
        Shader,
        AudioClip,
        TextAsset,
        Skybox,
        Flare,
        LOAD_CONF_JSON,
    }
}
