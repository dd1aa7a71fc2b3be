namespace EltaTix
{
    /// <summary>
    /// 模态窗口：打开时登记到ModalProxy，关闭时注销
    /// </summary>
    public interface IModal
    {
        void RegisterModal();
        void UnregisterModal();
    }
}
