using System;

namespace PriviZo.Update
{
    public class UpdateProcCallBackEventArgs : EventArgs
    {
        public UpdateProcCallBackType Type { get; set; }
        public UpdateCoverConfirmData CoverConfirmData { get; set; }
    }
}
