/*
 * Wraps the Windows imm32 input-method API for a given window handle. OpenIME turns the input
 * method on if it is closed. GetCompositionString returns the text the user is still composing.
 * Each call gets the window's input context, works with it, and releases it before returning.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// IME 相关的API包装类
    /// </summary>
    public class IME
    {
        const int GCS_COMPSTR = 0x0008; //取得组成中的字符串
        const int SCS_SETSTR = 0x0009; //設定組成中的字符串

        [DllImport("imm32.dll", EntryPoint = "ImmGetContext")]
        static extern IntPtr ImmGetContext(IntPtr hWnd);
        [DllImport("Imm32.dll", EntryPoint = "ImmReleaseContext")]
        static extern bool ImmReleaseContext(IntPtr hWnd, IntPtr hIMC);

        [DllImport("imm32.dll", EntryPoint = "ImmGetOpenStatus")]
        static extern bool ImmGetOpenStatus(IntPtr hIMC);
        [DllImport("Imm32.dll", EntryPoint = "ImmSetOpenStatus")]
        static extern int ImmSetOpenStatus(IntPtr hIMC, bool open);

        /// <summary>
        /// CharSet.Unicode selects the wide-character form, but the text comes back as raw bytes
        /// that the caller must decode.
        /// </summary>
        [DllImport("Imm32.dll", CharSet = CharSet.Unicode)]
        static extern int ImmGetCompositionStringW(IntPtr hIMC, int dwIndex, byte[] lpBuf, int dwBufLen);
        [DllImport("imm32.dll", CharSet = CharSet.Unicode)]
        static extern bool ImmSetCompositionStringW(IntPtr hIMC, int dwIndex, byte[] lpComp,int dwCompLen, byte[] lpRead, int dwReadLen);

        public static void OpenIME(IntPtr hWnd)
        {
            var hIme = ImmGetContext(hWnd);
            if (hIme != IntPtr.Zero)
            {
                // The open status is written only when it is currently closed; an input method
                // that is already open is left alone.
                if (!ImmGetOpenStatus(hIme))
                {
                    ImmSetOpenStatus(hIme, true);
                }
                ImmReleaseContext(hWnd, hIme);
            }
        }

        public static string GetCompositionString(IntPtr hWnd)
        {
            var hIme = ImmGetContext(hWnd);
            try
            {
                // Passing a null buffer and zero length asks for the required size in bytes, not
                // characters. For example, two composed UTF-16 characters return 4, and the second
                // call fills a 4-byte buffer.
                var length = ImmGetCompositionStringW(hIme, GCS_COMPSTR, null, 0);
                if (length > 0)
                {
                    var compositionString = new byte[length];
                    ImmGetCompositionStringW(hIme, GCS_COMPSTR, compositionString, length);
                    // Encoding.Unicode is UTF-16 little-endian, the same format the wide-character
                    // call fills the buffer with.
                    return Encoding.Unicode.GetString(compositionString);
                }
                return string.Empty;
            }
            finally
            {
                // The finally block releases the context even if the read or the decoding throws.
                ImmReleaseContext(hWnd, hIme);
            }
        } 
    }
}
