/*
 * Checks the paragraph helpers that split text at line breaks, read and delete character ranges
 * across paragraphs, number list paragraphs and print their markers. The local builder turns a
 * string into char infos and splits them with SplitParagraph. It puts each part into a new
 * Paragraph with one shared number type, then renumbers all paragraphs with
 * UpdateAllParagraphIndex, so every test starts from indexes that match list positions. Range and
 * delete offsets count across the joined text, with each '\n' taking one position.
 */
using System.Collections.Generic;
using System.Linq;
using PriviZo.FlyingText3D;
using Xunit;

public class ParagraphTests
{
    // Paragraphs as the program builds them: char infos split at each '\n'.
    static List<IParagraph> Paragraphs(string text, TextNumberType numberType = TextNumberType.None)
    {
        // Each character becomes its own char info, and only charStr is set here.
        var chars = text.Select(c => (ICharInfo)new CharInfo { charStr = c }).ToList();
        var result = new List<IParagraph>();
        foreach (var part in ParagraphHelper.SplitParagraph(chars))
        {
            var paragraph = new Paragraph();
            // The number type goes in before the characters, and every paragraph built in one call
            // gets the same type.
            paragraph.textNumberInfo.NumberType = numberType;
            paragraph.InsertCharInfo(part, 0);
            result.Add(paragraph);
        }
        // Indexes are assigned only once all paragraphs exist; the index assertions below depend
        // on this call.
        ParagraphHelper.UpdateAllParagraphIndex(result);
        return result;
    }

    [Fact]
    public void SplitParagraph_KeepsEachLineBreakWithItsParagraph()
    {
        // A break stays at the end of the part it closes, so "ab\n" gives one part with no empty
        // part after it, and empty text gives no parts at all.
        Assert.Equal(new[] { "ab\n", "cd" }, ParagraphHelper.SplitParagraph("ab\ncd"));
        Assert.Equal(new[] { "ab\n" }, ParagraphHelper.SplitParagraph("ab\n"));
        Assert.Empty(ParagraphHelper.SplitParagraph(""));

        // The blank line between the two breaks becomes its own paragraph holding just "\n", and
        // joining the texts gives back the input unchanged.
        var paragraphs = Paragraphs("ab\n\ncd");
        Assert.Equal(new[] { "ab\n", "\n", "cd" }, paragraphs.Select(p => p.text));
        Assert.Equal(new[] { 0, 1, 2 }, paragraphs.Select(p => p.index));
        Assert.Equal("ab\n\ncd", ParagraphHelper.GetText(paragraphs));
    }

    [Fact]
    public void GetRangeCharInfos_TakesAHalfOpenRangeAcrossParagraphsInEitherOrder()
    {
        var paragraphs = Paragraphs("ab\ncd\nef");
        string Range(int a, int b) => new string(ParagraphHelper.GetRangeCharInfos(paragraphs, a, b).Select(c => c.charStr).ToArray());

        // In "ab\ncd\nef" the offsets run a=0, b=1, '\n'=2, c=3, d=4, '\n'=5, e=6, f=7, so 1..7
        // takes b through e and leaves out f at the end offset; swapped bounds give the same
        // slice, and equal bounds give nothing.
        Assert.Equal("b\ncd\ne", Range(1, 7));
        Assert.Equal("b\ncd\ne", Range(7, 1));
        Assert.Equal("", Range(2, 2));
        Assert.Equal("ef", Range(6, 8));
    }

    [Fact]
    public void DeleteRangeCharInfo_AcrossABreak_MergesTheParagraphsAndRenumbers()
    {
        var paragraphs = Paragraphs("ab\ncd\nef");
        // Offsets 1..4 are "b\nc", the first break among them, so "a" and "d\n" join into one
        // paragraph and the indexes close up to 0 and 1.
        ParagraphHelper.DeleteRangeCharInfo(paragraphs, 1, 4);
        Assert.Equal(new[] { "ad\n", "ef" }, paragraphs.Select(p => p.text));
        Assert.Equal(new[] { 0, 1 }, paragraphs.Select(p => p.index));

        // A whole paragraph goes; without merging, a paragraph cut short of its break stays apart.
        paragraphs = Paragraphs("ab\ncd\nef");
        // Offsets 3..6 are "cd\n", the whole middle paragraph with its break, so the paragraph is
        // dropped rather than left empty.
        ParagraphHelper.DeleteRangeCharInfo(paragraphs, 3, 6);
        Assert.Equal("ab\nef", ParagraphHelper.GetText(paragraphs));
        paragraphs = Paragraphs("ab\ncd");
        // Offset 2 is the only break; with merging off, "ab" loses its break but stays a separate
        // paragraph until AutoMergeParagraph joins the pair.
        ParagraphHelper.DeleteRangeCharInfo(paragraphs, 2, 3, false);
        Assert.Equal(new[] { "ab", "cd" }, paragraphs.Select(p => p.text));
        ParagraphHelper.AutoMergeParagraph(paragraphs);
        Assert.Equal(new[] { "abcd" }, paragraphs.Select(p => p.text));
    }

    [Fact]
    public void UpdateTextNumber_CountsPerLevelAndRestartsOnAnotherTypeOrADeeperList()
    {
        // Seven paragraphs a, b, c, an empty one, d, e, f, all plain-numbered; c moves one level
        // deeper and f switches to capitals.
        var paragraphs = Paragraphs("a\nb\nc\n\nd\ne\nf", TextNumberType.NormalNumber);
        paragraphs[2].textNumberInfo.ListLevel = 1;
        paragraphs[6].textNumberInfo.NumberType = TextNumberType.Capital;
        ParagraphHelper.UpdateTextNumber(paragraphs);

        // a 1, b 2, c (deeper) 1, the empty line shows nothing, d goes on at 3, e 4, f restarts.
        Assert.Equal(new[] { 1, 2, 1, 3, 4, 1 }, paragraphs.Where(p => p.textNumberInfo.IsShowNumber).Select(p => p.textNumberInfo.Number));
        Assert.False(paragraphs[3].textNumberInfo.IsShowNumber);

        // A paragraph whose numbering is taken off shows no number, and the list after it starts
        // again.
        paragraphs[4].textNumberInfo.NumberType = TextNumberType.None;
        // Paragraph 4 is d, so after its type goes to None, e restarts at 1 where it was 4 before.
        ParagraphHelper.UpdateTextNumber(paragraphs);
        Assert.False(paragraphs[4].textNumberInfo.IsShowNumber);
        Assert.Equal(1, paragraphs[5].textNumberInfo.Number);
    }

    /// <summary>
    /// A bullet ignores the number, and 0 prints as "1.". A circled style turns 21 into bare "21".
    /// Letter styles double the letter on the second pass, so 28 gives "bb" and 52 "ZZ", and None
    /// prints nothing.
    /// </summary>
    [Theory]
    [InlineData(TextNumberType.FillCircle, 3, "•")]
    [InlineData(TextNumberType.NormalNumber, 12, "12.")]
    [InlineData(TextNumberType.NormalNumber, 0, "1.")]
    [InlineData(TextNumberType.CircleNumber, 3, "③")]
    [InlineData(TextNumberType.CircleNumber, 21, "21")]
    [InlineData(TextNumberType.RomanNumeral, 1994, "MCMXCIV.")]
    [InlineData(TextNumberType.Capital, 52, "ZZ.")]
    [InlineData(TextNumberType.LowercaseRightParenthesis, 28, "bb)")]
    [InlineData(TextNumberType.ChineseNumerals, 10, "一〇.")]
    [InlineData(TextNumberType.None, 1, "")]
    public void GetTextNumberString_WritesEachNumberType(TextNumberType type, int number, string expected)
    {
        Assert.Equal(expected, TextNumber.GetTextNumberString(type, number));
    }

    [Fact]
    public void GetRealText_GivesTheCharactersWithEachEmojiAsItsText()
    {
        var paragraphs = Paragraphs("a b\nc");
        // The space is marked as an emoji with an extend string: GetText keeps the stored
        // character, while GetRealText puts the extend string in its place.
        paragraphs[0].charInfos[1].charType = CharType.Emoji;
        paragraphs[0].charInfos[1].extendStr = "😀";
        Assert.Equal("a b\nc", ParagraphHelper.GetText(paragraphs));
        Assert.Equal("a😀b\nc", ParagraphHelper.GetRealText(paragraphs));
    }
}
