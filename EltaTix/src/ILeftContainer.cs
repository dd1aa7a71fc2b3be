namespace EltaTix
{
    /// <summary>
    /// 左侧面板容器
    /// </summary>
    public interface ILeftContainer
    {
        void AppendInLeftContainer(DlgBase dlg);
        void ShowInLeftContainer(DlgBase dlg);
        void RemoveFromLeftContainer(DlgBase dlg);
    }
}
