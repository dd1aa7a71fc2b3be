/*
 * Defines message codes and a struct mirroring the Win32 COPYDATASTRUCT fields.
 */
using System;

namespace EmojiPanelComponent.UniDef
{
    public enum MessageType
    {
        MSG_NONE = 1,

        MSG_2DPPT = 2000,
    }

    public struct COPYDATASTRUCT
    {
        public IntPtr dwData;

        public int cbData;

        public IntPtr lpData;
    }
}
