namespace PRIRAVEXCommon
{
    /// <summary>
    /// LordeMex.LoadAssetsByAssetBundle under this namespace's name.
    /// </summary>
    public class LoadAssetsByAssetBundle : LordeMex.LoadAssetsByAssetBundle
    {
    }
}
