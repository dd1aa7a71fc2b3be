namespace ND3DPPTCommon
{
    /// <summary>
    /// LordeMex.LoadAssetsByAssetBundle under this namespace's name.
    /// </summary>
    public class LoadAssetsByAssetBundle : LordeMex.LoadAssetsByAssetBundle
    {
    }
}
