namespace EltaTix
{
    /// <summary>
    /// 向启动器窗口发送消息
    /// </summary>
    public interface ILauncherSender
    {
        void Send(int hwnd, LauncherSendMessage message);
    }
}
