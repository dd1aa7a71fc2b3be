using System;

namespace RallaTor.Scripts.Core
{
    /// <summary>
    /// Opens the login dialog; onShown runs once it is open.
    /// </summary>
    public interface IShowLoginDialog
    {
        void Show(Action onShown);
    }
}
