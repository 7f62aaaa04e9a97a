/*
 * Describes the list marker of a paragraph, either a bullet symbol or a counter, and turns a
 * marker type plus a counter value into the text drawn for it. Instance state covers the type,
 * counter, list level, colour, picture path and visibility, and setting ListLevel also derives
 * TabWidth. The static GetTextNumberString picks a fixed symbol for bullet types or formats the
 * counter through private helpers for circled, Roman, letter and Chinese-digit forms.
 * GetTextNumberPadding gives the minimum width or extra padding reserved per type, and
 * IsProjectNumberFunc tells counting types from bullet types.
 */
using System;
using UnityEngine;

namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// 项目符号
    /// </summary>
    [Serializable]
    public class TextNumber : ITextNumber, ICloneable
    {
        /// <summary>
        /// 段落项目序号的类型
        /// </summary>
        private TextNumberType numberType;

        /// <summary>
        /// 段落索引
        /// </summary>
        private int paragraphIndex;

        /// <summary>
        /// 列表级别
        /// </summary>
        private int listLevel;

        /// <summary>
        /// 制表位宽度
        /// </summary>
        private float tabWidth;

        /// <summary>
        /// 项目符号的最小宽度
        /// </summary>
        private float minLabelWidth;

        /// <summary>
        /// 段落序号
        /// </summary>
        private int number;

        /// <summary>
        /// 项目符号颜色
        /// </summary>
        private Color32 color;

        /// <summary>
        /// 图片路径
        /// </summary>
        private string picPath;

        /// <summary>
        /// 段落项目序号的类型
        /// </summary>
        public TextNumberType NumberType
        {
            get { return numberType; }
            set { numberType = value; }
        }

        /// <summary>
        /// 段落索引
        /// </summary>
        public int ParagraphIndex
        {
            get { return paragraphIndex; }
            set { paragraphIndex = value; }
        }

        /// <summary>
        /// 列表级别
        /// </summary>
        public int ListLevel
        {
            get { return listLevel; }
            // TabWidth is kept in step only here, as level times 36, so level 2 gives 72; TabWidth
            // has no setter of its own.
            set
            {
                listLevel = value;
                tabWidth = value * TAB_WIDTH;
            }
        }

        /// <summary>
        /// 制表位占据的宽度
        /// </summary>
        public float TabWidth
        {
            get { return tabWidth; }
        }

        /// <summary>
        /// 项目符号占据的最小宽度
        /// </summary>
        public float MinLabelWidth
        {
            // Stored exactly as given, independent of the per-type minimum that
            // GetTextNumberPadding returns.
            get { return minLabelWidth; }
            set { minLabelWidth = value; }
        }

        /// <summary>
        /// 项目符号的数字
        /// </summary>
        public int Number
        {
            get { return number; }
            set
            {
                // Counters are 1-based: zero or negative values are logged as a warning and stored
                // as 1, though the field is 0 until first assigned.
                if(value <= 0)
                {
                    Log.LogWarning("Text number require more than 0.");
                    value = 1;
                }

                number = value;
            }
        }

        /// <summary>
        /// 项目符号颜色
        /// </summary>
        public Color32 Color
        {
            get { return color; }
            set { color = value; }
        }

        /// <summary>
        /// 图片路径
        /// </summary>
        public string PicPath
        {
            get { return picPath; }
            set { picPath = value; }
        }

        /// <summary>
        /// 是否显示序号
        /// </summary>
        public bool IsShowNumber
        {
            // The backing field starts true, so markers show unless this is turned off.
            get { return isShowNumber; }
            set { isShowNumber = value; }
        }

        /// <summary>
        /// 是否为突出显示的序号
        /// </summary>
        [Obsolete("Please use IsProjectNumberFunc() replace.")]
        public bool IsProjectNumber
        {
            // Same case table as IsProjectNumberFunc, which callers are pointed to instead.
            get
            {
                switch (numberType)
                {
                    case TextNumberType.None:
                    case TextNumberType.FillBigCircle:
                    case TextNumberType.FillSquare:
                    case TextNumberType.FillDiamond:
                    case TextNumberType.HollowSquare:
                    case TextNumberType.Mark:
                    case TextNumberType.Arrow:
                    case TextNumberType.FillCircle:
                        return false;
                    case TextNumberType.NormalNumber:
                    case TextNumberType.CircleNumber:
                    case TextNumberType.RomanNumeral:
                    case TextNumberType.Capital:
                    case TextNumberType.LowercaseRightParenthesis:
                    case TextNumberType.Lowercase:
                    case TextNumberType.ChineseNumerals:
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// 每行的最小宽度
        /// </summary>
        public const float MIN_WIdTH = 25;

        /// <summary>
        /// 左边的间距
        /// </summary>
        public const float PADDING = 4;

        /// <summary>
        /// 每级制表位的宽度
        /// </summary>
        public const float TAB_WIDTH = 36;

        /// <summary>
        /// 是否显示
        /// </summary>
        private bool isShowNumber = true;

        /// <summary>
        /// 矫正 上下标数字
        /// </summary>
        private float _fontSize = 0.0f;
        public float FontSize
        {
            get { return _fontSize; }
            set { _fontSize = value; }
        }

        /// <summary>
        /// 起始值（不算在循环内）
        /// </summary>
        private int _startValue = 0;

        /// <summary>
        /// Starts at 0 and, unlike Number, accepts any value without clamping or warning.
        /// </summary>
        public int StartValue
        {
            get { return _startValue; }
            set { _startValue = value; }
        }

        public object Clone()
        {
            // A memberwise copy is enough because every field is a value type or an immutable
            // string, so the copy and source change independently.
            return MemberwiseClone();
        }

        /// <summary>
        /// 序号是否突出显示
        /// </summary>
        public bool IsProjectNumberFunc()
        {
            // Counting types (plain, circled, Roman, letter and Chinese numbers) return true;
            // bullet symbols, None and any unlisted value return false.
            switch (numberType)
            {
                case TextNumberType.None:
                case TextNumberType.FillBigCircle:
                case TextNumberType.FillSquare:
                case TextNumberType.FillDiamond:
                case TextNumberType.HollowSquare:
                case TextNumberType.Mark:
                case TextNumberType.Arrow:
                case TextNumberType.FillCircle:
                    return false;
                case TextNumberType.NormalNumber:
                case TextNumberType.CircleNumber:
                case TextNumberType.RomanNumeral:
                case TextNumberType.Capital:
                case TextNumberType.LowercaseRightParenthesis:
                case TextNumberType.Lowercase:
                case TextNumberType.ChineseNumerals:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// 获取项目符号最小宽度和padding
        /// </summary>
        /// <param name="type">项目符号类型</param>
        /// <param name="minWidth">最小宽度</param>
        /// <param name="padding">padding</param>
        public static void GetTextNumberPadding(TextNumberType type, out float minWidth, out float padding)
        {
            // Both outputs start at 0, so None and unlisted types reserve nothing.
            minWidth = 0;
            padding = 0;

            switch (type)
            {
                case TextNumberType.FillBigCircle:
                case TextNumberType.FillSquare:
                case TextNumberType.FillDiamond:
                case TextNumberType.HollowSquare:
                case TextNumberType.Mark:
                case TextNumberType.Arrow:
                case TextNumberType.FillCircle:
                    // Bullets and every counting type except ChineseNumerals get the same minimum
                    // width of 25 and no padding; ChineseNumerals instead gets padding 4 and no
                    // minimum width.
                    minWidth = MIN_WIdTH;
                    break;
                case TextNumberType.NormalNumber:
                case TextNumberType.CircleNumber:
                case TextNumberType.RomanNumeral:
                case TextNumberType.Capital:
                case TextNumberType.LowercaseRightParenthesis:
                case TextNumberType.Lowercase:
                    minWidth = MIN_WIdTH;
                    break;
                case TextNumberType.ChineseNumerals:
                    padding = PADDING;
                    break;
                case TextNumberType.None:
                default:
                    break;
            }
        }

        /// <summary>
        /// 获取序号字符串
        /// </summary>
        /// <param name="type">项目符号类型</param>
        /// <param name="number">数字</param>
        /// <returns>项目符号字符串</returns>
        public static string GetTextNumberString(TextNumberType type, int number)
        {
            // Non-positive counters are treated as 1, so the private helpers below always receive
            // a number of at least 1.
            if (number <= 0)
            {
                number = 1;
            }

            string str = "";

            switch (type)
            {
                case TextNumberType.FillBigCircle:
                    str = "●";
                    break;
                case TextNumberType.FillSquare:
                    str = "■";
                    break;
                case TextNumberType.FillDiamond:
                    str = "◆";
                    break;
                case TextNumberType.HollowSquare:
                    str = "□";
                    break;
                case TextNumberType.Mark:
                    str = "√";
                    break;
                case TextNumberType.Arrow:
                    str = "➢";
                    break;
                case TextNumberType.FillCircle:
                    str = "•";
                    break;
                case TextNumberType.NormalNumber:
                    // For example 3 gives "3.", RomanNumeral 4 gives "IV." and Capital 28 gives
                    // "BB.".
                    str = number + ".";
                    break;
                case TextNumberType.CircleNumber:
                    str = GetCircleNumber(number);
                    break;
                case TextNumberType.RomanNumeral:
                    str = GetRomanNumeral(number) + ".";
                    break;
                case TextNumberType.Capital:
                    str = GetCapital(number) + ".";
                    break;
                case TextNumberType.LowercaseRightParenthesis:
                    // The lowercase variants reuse the capital letters and only change case and
                    // suffix, so 2 gives "b)" or "b.".
                    str = GetCapital(number).ToLower() + ")";
                    break;
                case TextNumberType.Lowercase:
                    str = GetCapital(number).ToLower() + ".";
                    break;
                case TextNumberType.ChineseNumerals:
                    str = GetChineseNumerals(number) + ".";
                    break;
                // None and unlisted types return an empty string rather than null.
                case TextNumberType.None:
                default:
                    break;
            }

            return str;
        }

        /// <summary>
        /// 圆圈数字
        /// </summary>
        /// <param name="number">数字编号</param>
        /// <returns>圆圈数字字符</returns>
        private static string GetCircleNumber(int number)
        {
            // Only 1 to 20 have circled glyphs; 21 and above fall back to plain digits with no
            // suffix, so 21 gives "21".
            string[] str = { "①", "②", "③", "④", "⑤", "⑥", "⑦", "⑧", "⑨", "⑩", "⑪", "⑫", "⑬", "⑭", "⑮", "⑯", "⑰", "⑱", "⑲", "⑳" };
            if (number > str.Length)
            {
                return number.ToString();
            }
            return str[number - 1];
        }

        /// <summary>
        /// 罗马数字
        /// </summary>
        /// <param name="number">数字编号</param>
        /// <returns>罗马数字字符</returns>
        private static string GetRomanNumeral(int number)
        {
            // Greedy conversion that repeatedly subtracts the largest table value that fits: 1994
            // takes M, CM, XC, IV to give MCMXCIV. The subtractive pairs sit in the table, so no
            // look-ahead is needed, and values of 4000 or more simply repeat M.
            int[] values = { 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1 };
            string[] numerals = { "M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I" };
            int i = 0;
            string roman = "";
            while (number > 0)
            {
                while (number >= values[i])
                {
                    number -= values[i];
                    roman += numerals[i];
                }
                ++i;
            }
            return roman;
        }

        /// <summary>
        /// 大写字母
        /// </summary>
        /// <param name="number">数字编号</param>
        /// <returns>大写字母字符</returns>
        private static string GetCapital(int number)
        {
            string[] capitalChars =
            {
                "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M",
                "N", "O", "P", "Q", "R", "S", "T", "U", "V", "W", "X", "Y", "Z"
            };
            // Letters repeat instead of carrying: 1 to 26 give A to Z, 27 to 52 give AA to ZZ, and
            // 53 gives AAA. A multiple of 26 has remainder 0, so it maps to Z with one fewer
            // repeat, making 26 give Z and 52 give ZZ.
            int cycle = number / capitalChars.Length;
            int charIndex = number % capitalChars.Length;
            string letter;

            if (charIndex == 0)
            {
                letter = capitalChars[capitalChars.Length - 1];
                cycle--;
            }
            else
            {
                letter = capitalChars[charIndex - 1];
            }

            System.Text.StringBuilder builder = new System.Text.StringBuilder(letter);
            while (cycle-- > 0)
            {
                builder.Append(letter);
            }

            return builder.ToString();
        }

        /// <summary>
        /// 中文数字
        /// </summary>
        /// <param name="number">数字编号</param>
        /// <returns>中文数字字符</returns>
        private static string GetChineseNumerals(int number)
        {
            // Replaces each decimal digit with its own character, without place-value words, so 10
            // becomes 一〇 and 205 becomes 二〇五.
            string str = number.ToString();
            str = str.Replace('0', '〇');
            str = str.Replace('1', '一');
            str = str.Replace('2', '二');
            str = str.Replace('3', '三');
            str = str.Replace('4', '四');
            str = str.Replace('5', '五');
            str = str.Replace('6', '六');
            str = str.Replace('7', '七');
            str = str.Replace('8', '八');
            str = str.Replace('9', '九');
            return str;
        }
    }

}
