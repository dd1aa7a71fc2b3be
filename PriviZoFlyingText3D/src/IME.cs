/*
 * Wraps Windows IMM32 calls for a window handle: opening its input method and reading the
 * composition string still being typed. Each public method gets the window's input context, uses
 * it, and releases it with ImmReleaseContext before returning. A zero window or an empty
 * composition gives an empty string rather than an exception.
 */
namespace PriviZo.FlyingText3D
{
    using System;
    using System.Runtime.InteropServices;
    using System.Text;

    class IME
    {
        /// <summary>
        /// Passed as dwIndex in both composition-string calls below, to read the uncommitted text
        /// rather than the result.
        /// </summary>
        const int GCS_COMPSTR = 0x0008;
        //设置完组装串，此常数将导致系统生 WM_IME_COMPOSITION 消息。
        const int SCS_SETSTR = 0x0009;
        #region 申明模块提供的接口函数

        //获取当本窗口关联的一个输入法上下文，它是一个HIMC类型
        [DllImport("imm32.dll")]
        private static extern IntPtr ImmGetContext(IntPtr hWnd);

        //释放输入法上下文。任何由ImmGetContext获得的上下文都必须由该函数释放。
        [DllImport("Imm32.dll")]
        private static extern bool ImmReleaseContext(IntPtr hWnd, IntPtr hIMC);

        //检测输入法是否已经打开。
        [DllImport("imm32.dll")]
        private static extern bool ImmGetOpenStatus(IntPtr hIMC);

        //强制打开或关闭输入法。
        [DllImport("Imm32.dll")]
        private static extern int ImmSetOpenStatus(IntPtr hIMC, bool open);

        //获取当前输入法组装串的有关信息。
        //第三个参数为缓冲区的首地址，输入法把返回的信息存储在这个缓冲区。
        //第四个参数为缓冲区的长度。
        [DllImport("Imm32.dll", CharSet = CharSet.Unicode)]
        private static extern int ImmGetCompositionStringW(
            IntPtr hIMC,
            //GCS_RESULTSTR 读取结果字符串 
            //GCS_COMPSTR 读取组装字符串
            int dwIndex,
            byte[] lpBuf,
            int dwBufLen
        );

        //设置输入法的当前状态。当输入法的组装窗口已经打开时，调用 ImmSetConversionStatus ，
        //则该窗口被输入法更新。如果当前的输入法不是组装窗口，就调用本函数，则该输入法装入所 
        //要求的组装状态。输入法返回 TRUE 表示状态已经被正确的设置，返回 FALSE 则设置失败。
        [DllImport("imm32.dll", CharSet = CharSet.Unicode)]
        private static extern bool ImmSetCompositionStringW(
            IntPtr hIMC, //输入法的句柄
            int dwIndex,
            byte[] lpComp, //存储组装字符串或串的地址。lpComp 数据结构的类型取决于 dwIndex 
            //参数的值，所有者必须将数据结构格式化为在 dwIndex 和释放它替补串有效串
            int dwCompLen, //组装字符串的长度
            [In, Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 5)] byte[] lpRead,
            //存储读字符串或地址替代字符串。数据类型读字符串相同的数据类型 lpComp 的参数。
            int dwReadLen
            );//读字符串的长度
        #endregion

        #region 功能性函数
        //打开输入法
        public static void OpenIME(IntPtr hWnd)
        {
            // A zero handle means there is no context, so nothing is opened or released.
            IntPtr IMCHandle = ImmGetContext(hWnd);
            if (IMCHandle != IntPtr.Zero)
            {
                // Only changes the status when the input method is closed, so an already open one
                // is left untouched.
                if (!ImmGetOpenStatus(IMCHandle))
                {
                    ImmSetOpenStatus(IMCHandle, true);
                }
                ImmReleaseContext(hWnd, IMCHandle);
            }
        }

        public static string GetCompositionString(IntPtr hWnd)
        {
            IntPtr IMCHandle = ImmGetContext(hWnd);
            // The finally block releases the context on every exit, including both returns and any
            // exception.
            try
            {
                //GCS_COMPSTR:获取组装字符串
                //此处是明确指定获取的字符串string类型
                int strLen = ImmGetCompositionStringW(IMCHandle, GCS_COMPSTR, null, 0);
                // A null buffer with length zero makes the call return the needed size in bytes,
                // not characters; for example, a 3-character composition gives 6. Zero or a
                // negative error code falls through to the empty string.
                if (strLen > 0)
                {
                    // Sized exactly to the byte count from the first call, so the second call
                    // fills it completely.
                    byte[] bytes = new byte[strLen];
                    //同上，类型指定为string类型
                    ImmGetCompositionStringW(IMCHandle, GCS_COMPSTR, bytes, strLen);
                    // Encoding.Unicode decodes UTF-16 little-endian, two bytes per character, so 6
                    // bytes become 3 characters.
                    return Encoding.Unicode.GetString(bytes);
                }
                return string.Empty;
            }
            finally
            {
                ImmReleaseContext(hWnd, IMCHandle);
            }
        }
        #endregion
    }
}
