using System.Runtime.InteropServices;
using System.Text;
using COPYDATASTRUCT = VoiceComponent.COPYDATASTRUCT;

namespace EltaTix
{
    // Arguments sent by a second instance (id 2004, see WindowsAPI.SendCopyDataMsg): the callbacks get the
    // UTF-8 text of the block.
    public class WndCopyDataFileOpenHandler : WndCopyDataDefaultHandler
    {
        public override void Excute(int id, COPYDATASTRUCT cds)
        {
            string text = string.Empty;
            if (cds.cbData > 0 && cds.lpData != System.IntPtr.Zero)
            {
                byte[] bytes = new byte[cds.cbData];
                Marshal.Copy(cds.lpData, bytes, 0, cds.cbData);
                text = Encoding.UTF8.GetString(bytes);
            }
            Raise(id, text);
        }
    }
}
