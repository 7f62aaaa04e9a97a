/*
 * Converts between font point sizes, a metre-based size and the named sizes of FontSizeEnum.
 * GetFontSize snaps a point value down to a named size, and ConvertSizeToPT gives that size's
 * point value back. ConvertSizeToMetre chains ConvertSizeToPT with ToSize, so every metre value
 * comes from the single factor convertValue.
 */
using UnityEngine;

namespace PriviZo.FlyingText3D
{
    public class FontSizeTrans
    {
        /// <summary>
        /// Factor between points and the metre-based size. ToSize multiplies by it and MetreToPT
        /// divides by it, so the two undo each other up to float rounding.
        /// </summary>
        public const float convertValue = 0.0035146f;

        /// <summary>
        /// For example, 24 pt gives 24 × 0.0035146 ≈ 0.08435.
        /// </summary>
        public static float ToSize(float fontSize)
        {
            return fontSize * convertValue;
        }

        public static float MetreToPT(float fontSizeMetre)
        {
            return fontSizeMetre / convertValue;
        }

        /// <summary>
        /// Returns the largest named size whose point value does not exceed fontSize. The
        /// thresholds equal the values ConvertSizeToPT returns, so ConvertSizeToPT(GetFontSize(x))
        /// ≤ x whenever x ≥ 5.25. For example, 30 first passes the 28 test and gives 一号, while 31.5
        /// gives 大一号. Anything below 5.25 gives 八号, including zero, negative values and NaN, since
        /// every comparison with NaN is false.
        /// </summary>
        public static FontSizeEnum GetFontSize(float fontSize)
        {
            // This starting value is always replaced, because every branch of the chain below
            // assigns result.
            FontSizeEnum result = FontSizeEnum.二十四;
            if (fontSize >= 96)
                result = FontSizeEnum.九十六;
            else if (fontSize >= 88)
                result = FontSizeEnum.八十八;
            else if (fontSize >= 80)
                result = FontSizeEnum.八十;
            else if (fontSize >= 72)
                result = FontSizeEnum.七十二;
            else if (fontSize >= 66)
                result = FontSizeEnum.六十六;
            else if (fontSize >= 63)
                result = FontSizeEnum.大特号;
            else if (fontSize >= 60)
                result = FontSizeEnum.六十;
            else if (fontSize >= 54)
                result = FontSizeEnum.特号;
            else if (fontSize >= 48)
                result = FontSizeEnum.四十八;
            else if (fontSize >= 44)
                result = FontSizeEnum.四十四;
            else if (fontSize >= 42)
                result = FontSizeEnum.初号;
            else if (fontSize >= 40)
                result = FontSizeEnum.四十;
            else if (fontSize >= 36)
                result = FontSizeEnum.小初号;
            else if (fontSize >= 32)
                result = FontSizeEnum.三十二;
            else if (fontSize >= 31.5)
                result = FontSizeEnum.大一号;
            else if (fontSize >= 28)
                result = FontSizeEnum.一号;
            else if (fontSize >= 24)
                result = FontSizeEnum.二十四;
            else if (fontSize >= 21)
                result = FontSizeEnum.二号;
            else if (fontSize >= 20)
                result = FontSizeEnum.二十;
            else if (fontSize >= 18)
                result = FontSizeEnum.小二号;
            else if (fontSize >= 16)
                result = FontSizeEnum.三号;
            else if (fontSize >= 14)
                result = FontSizeEnum.四号;
            else if (fontSize >= 12)
                result = FontSizeEnum.小四号;
            else if (fontSize >= 11)
                result = FontSizeEnum.十一;
            else if (fontSize >= 10.5)
                result = FontSizeEnum.五号;
            else if (fontSize >= 9)
                result = FontSizeEnum.小五号;
            else if (fontSize >= 8)
                result = FontSizeEnum.六号;
            else if (fontSize >= 6.875)
                result = FontSizeEnum.小六号;
            else if (fontSize >= 5.25)
                result = FontSizeEnum.七号;
            else
                result = FontSizeEnum.八号;

            return result;
        }

        /// <summary>
        /// Inverse of GetFontSize for the named sizes. An enum value not listed in the switch keeps
        /// the 24 default.
        /// </summary>
        public static float ConvertSizeToPT(FontSizeEnum fontSize)
        {
            float result = 24f;
            switch (fontSize)
            {
                case FontSizeEnum.八号: result = 4.5f; break;
                case FontSizeEnum.七号: result = 5.25f; break;
                case FontSizeEnum.小六号: result = 6.875f; break;
                case FontSizeEnum.六号: result = 8f; break;
                case FontSizeEnum.小五号: result = 9f; break;
                case FontSizeEnum.五号: result = 10.5f; break;
                case FontSizeEnum.十一: result = 11f; break;
                case FontSizeEnum.小四号: result = 12f; break;
                case FontSizeEnum.四号: result = 14f; break;
                case FontSizeEnum.三号: result = 16f; break;
                case FontSizeEnum.小二号: result = 18f; break;
                case FontSizeEnum.二十: result = 20f; break;
                case FontSizeEnum.二号: result = 21f; break;
                case FontSizeEnum.二十四: result = 24f; break;
                case FontSizeEnum.一号: result = 28f; break;
                case FontSizeEnum.大一号: result = 31.5f; break;
                case FontSizeEnum.三十二: result = 32f; break;
                case FontSizeEnum.小初号: result = 36f; break;
                case FontSizeEnum.四十: result = 40f; break;
                case FontSizeEnum.初号: result = 42f; break;
                case FontSizeEnum.四十四: result = 44f; break;
                case FontSizeEnum.四十八: result = 48f; break;
                case FontSizeEnum.特号: result = 54f; break;
                case FontSizeEnum.六十: result = 60f; break;
                case FontSizeEnum.大特号: result = 63f; break;
                case FontSizeEnum.六十六: result = 66f; break;
                case FontSizeEnum.七十二: result = 72f; break;
                case FontSizeEnum.八十: result = 80f; break;
                case FontSizeEnum.八十八: result = 88f; break;
                case FontSizeEnum.九十六: result = 96f; break;
            }
            return result;
        }

        /// <summary>
        /// For example, 小四号 gives 12 pt and so 12 × 0.0035146 ≈ 0.04218.
        /// </summary>
        public static float ConvertSizeToMetre(FontSizeEnum fontSize)
        {
            return ToSize(ConvertSizeToPT(fontSize));
        }
    }
}
