namespace EltaTix
{
    // 照片墙格式菜单条 (its view: ThirdPlugins/3DPPTEditor/photowallbar.ab)
    internal sealed class PhotoWallBar : MenuBarBase
    {
    }
}
