namespace EltaTix
{
    /// <summary>
    /// 右侧面板容器
    /// </summary>
    public interface IRightContainer
    {
        void AppendInRightContainer(DlgBase dlg);
        void ShowInRightContainer(DlgBase dlg);
        void RemoveFromRightContainer(DlgBase dlg);
    }
}
