/*
 * Lists 30 preset font sizes, each tagged with a Description attribute that holds its size as a
 * decimal string, from 4.5 for the first member to 96 for the last. The Description values rise
 * strictly in declaration order, so the implicit ordinals 0 to 29 sort the same way as the sizes.
 * A new member must be inserted at its size position to keep that order. Reading a size means
 * parsing the text, for example "6.875" to 6.875. ItemText.GetFontSizeByMsFont returns a member of
 * this enum.
 */
using System.ComponentModel;
namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// 字体大小枚举
    /// </summary>
    public enum FontSizeEnum
    {
        [Description("4.5")]
        八号,
        [Description("5.25")]
        七号,
        [Description("6.875")]
        小六号,
        [Description("8")]
        六号,
        [Description("9")]
        小五号,
        [Description("10.5")]
        五号,
        [Description("11")]
        十一,
        [Description("12")]
        小四号,
        [Description("14")]
        四号,
        [Description("16")]
        三号,
        [Description("18")]
        小二号,
        [Description("20")]
        二十,
        [Description("21")]
        二号,
        [Description("24")]
        二十四,
        [Description("28")]
        一号,
        [Description("31.5")]
        大一号,
        [Description("32")]
        三十二,
        [Description("36")]
        小初号,
        [Description("40")]
        四十,
        [Description("42")]
        初号,
        [Description("44")]
        四十四,
        [Description("48")]
        四十八,
        [Description("54")]
        特号,
        [Description("60")]
        六十,
        [Description("63")]
        大特号,
        [Description("66")]
        六十六,
        [Description("72")]
        七十二,
        [Description("80")]
        八十,
        [Description("88")]
        八十八,
        [Description("96")]
        九十六,
    }
}
