using System;

namespace PriviZo.Update
{
    // The updater has started.
    public class LaunchCallBackEventArgs : EventArgs
    {
    }
}
