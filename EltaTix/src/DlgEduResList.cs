namespace EltaTix
{
    /// <summary>
    /// 教育资源列表（主界面右侧容器中的资源列表面板）
    /// </summary>
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTEditor/resourcecenter.ab", ResName = "DlgEduResList.prefab")]
    public class DlgEduResList : DlgBase
    {
    }
}
