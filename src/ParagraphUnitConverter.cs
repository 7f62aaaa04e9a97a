namespace PriviZo.FlyingText3D
{
    using System;
    using System.Runtime.InteropServices;

    public class ParagraphUnitConverter
    {
        [DllImport("user32.dll")]
        static extern IntPtr GetDC(IntPtr ptr);
        [DllImport("user32.dll")]
        public static extern IntPtr ReleaseDC(IntPtr hWnd, IntPtr hDc);

        [DllImport("gdi32.dll")]
        public static extern int GetDeviceCaps(
           IntPtr hdc, // handle to DC
           int nIndex // index of capability
        );

        [DllImport("user32.dll")]
        internal static extern bool SetProcessDPIAware();

        /// <summary>
        /// Uses GetDeviceCaps 4 and 8, the screen width in millimetres (HORZSIZE) and in pixels
        /// (HORZRES). The result is val times the ratio of the two screen values. user32 and gdi32
        /// are Windows libraries, so this runs only on Windows.
        /// </summary>
        private static float MillimetersToPixelsWidth(double val)
        {
            IntPtr hdc = GetDC(System.IntPtr.Zero);    // 获取屏幕的DC

            int screenWidthMillimeters = GetDeviceCaps(hdc, 4);   // HORZSIZE
            int screenWidthPixels = GetDeviceCaps(hdc, 8);    // HORZRES
            ReleaseDC(IntPtr.Zero, hdc);    // 释放对象
            return (float)(screenWidthPixels / (double)screenWidthMillimeters * val);
        }

        /// <summary>
        /// 厘米转像素
        /// </summary>
        public static float CentimeterToPixel(float val)
        {
            // The 10 turns centimetres into the millimetre input that MillimetersToPixelsWidth
            // takes.
            return 10 * MillimetersToPixelsWidth(val);
        }

        /// <summary>
        /// 像素转厘米
        /// </summary>
        public static float PixelToCentimeter(float val)
        {
            // Negative input returns -1 as a marker instead of a converted length.
            if (val < 0)
            {
                return -1;
            }
            return val / MillimetersToPixelsWidth(1) * 0.1f;
        }

        /// <summary>
        /// 磅转像素,磅等于1/72英寸的长度。
        /// </summary>
        public static float PoundToPixel(float val)
        {
            // 0.03527 is the number of centimetres in one point, which is 1/72 inch.
            float centimeter = val * 0.03527f;
            float pixel = CentimeterToPixel(centimeter);
            return (float)System.Math.Round(pixel, 4);
        }

        /// <summary>
        /// 像素转磅
        /// </summary>
        public static float PixelToPound(float val)
        {
            // Zero and negative values are returned unchanged.
            if (val <= 0)
            {
                return val;
            }
            float centimeter = PixelToCentimeter(val);
            return centimeter / 0.03527f;
        }
    }
}
