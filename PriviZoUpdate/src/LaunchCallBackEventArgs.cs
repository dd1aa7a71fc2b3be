using System;

namespace PriviZo.Update
{
    /// <summary>
    /// 更新程序已启动
    /// </summary>
    public class LaunchCallBackEventArgs : EventArgs
    {
    }
}
