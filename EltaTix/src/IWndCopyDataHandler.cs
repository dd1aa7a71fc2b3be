using COPYDATASTRUCT = VoiceComponent.COPYDATASTRUCT;

namespace EltaTix
{
    // Handles the WM_COPYDATA messages whose dwData equals ExUserID (see WndProcController).
    public interface IWndCopyDataHandler
    {
        int ExUserID { get; set; }

        void Excute(int id, COPYDATASTRUCT cds);

        void Release();
    }
}
