using System.Collections.Generic;
using System.Linq;
using PriviZo.FlyingText3D;
using PriviZo.Hyperlink;
using UnityEngine;
using Xunit;

public class RichTextTests
{
    class Link : IHyperlinkData
    {
    }

    // The formats of a parsed character that differ from those of an untagged one.
    static string Formats(ICharInfo c)
    {
        IRichInfo d = AnalysisUtility.ParseText("x")[0].richInfo, r = c.richInfo;
        var f = new List<string>();
        if (r.size != d.size) f.Add("size=" + r.size);
        if (!r.textFilling.color.Equals(d.textFilling.color)) f.Add("color=" + MathfHelper.EncodeColor(r.textFilling.color));
        if (r.fontFamilyName != d.fontFamilyName) f.Add("font=" + r.fontFamilyName);
        if (r.depth != d.depth) f.Add("depth=" + r.depth);
        if (r.characterSpacing != d.characterSpacing) f.Add("spacing=" + r.characterSpacing);
        if (!r.outlineFilling.color.Equals(d.outlineFilling.color)) f.Add("outline-color=" + MathfHelper.EncodeColor(r.outlineFilling.color));
        if (r.outlineFilling.expand != d.outlineFilling.expand) f.Add("outline-width=" + r.outlineFilling.expand);
        if (r.wordArtType != d.wordArtType) f.Add("wordart=" + r.wordArtType);
        if (r.isBold) f.Add("b");
        if (r.isItalic) f.Add("i");
        if (r.isUnderline) f.Add("u");
        if (r.isStrike) f.Add("s");
        if (r.isShadow) f.Add("shadow");
        if (r.isSup) f.Add("sup");
        if (r.isSub) f.Add("sub");
        return string.Join(" ", f);
    }

    static string Text(List<ICharInfo> chars) => new string(chars.Select(c => c.charStr).ToArray());

    [Fact]
    public void ParseText_EveryTagFormatsItsCharactersUntilItCloses()
    {
        FlyingText.Initialize();
        var chars = AnalysisUtility.ParseText("<size=48>a<color=#00FF00>b</color></size><b>c<I>d</i></b><u>e</u><s>f</s><shadow>g</shadow>"
            + "<font=Some Font>h</font><depth=7>i</depth><depth=-2>i</depth><align=center>j</align><kerning=2>k</kerning><sup>l</sup><sub>m</sub>"
            + "<caret=true>n</caret><outline-color=#0000FF>o</outline-color><outline-width=0.5>p</outline-width><has-outline=true>q</has-outline>"
            + "<wordart=2>r</wordart><zpos=1>s</zpos><space=2>t</space>u");
        Assert.Equal("abcdefghiijklmnopqrstu", Text(chars));
        Assert.Equal(new[] { "size=48", "size=48 color=#00FF00", "b", "b i", "u", "s", "shadow", "font=Some Font", "depth=7", "depth=0",
            "", "spacing=2", "sup", "sub", "", "outline-color=#0000FF", "outline-width=0.5", "", "wordart=Neon", "", "spacing=2", "" },
            chars.Select(Formats));

        // A link's characters keep their tags and all carry the link.
        Link link = new Link();
        chars = AnalysisUtility.ParseTextWithHyperlink("<u>go</u>", link);
        Assert.Equal("go", Text(chars));
        Assert.All(chars, c => Assert.Equal("u", Formats(c)));
        Assert.All(chars, c => Assert.Same(link, c.hyperlinkInfo.hyperlinkData));
    }

    [Fact]
    public void ParseText_UnknownTagsStayTextAndBadValuesAreDropped()
    {
        FlyingText.Initialize();
        // An unknown tag stays as text, a colour may be a name of FlyingText's table in any case,
        // a colour or size that doesn't read is removed without effect, and the user's escaped
        // brackets come out as '<' and '>' without opening a tag.
        var chars = AnalysisUtility.ParseText("<foo>x</foo><color=Blue>y</color><color=#F00>z</color><size=big>w</size>\u0004b\u0005v");
        Assert.Equal("<foo>x</foo>yzw<b>v", Text(chars));
        Assert.Equal("color=#0000FF", Formats(chars[12]));
        Assert.All(chars.Where(c => c.charStr != 'y'), c => Assert.Equal("", Formats(c)));

        // A colour with letters that aren't hex is dropped too, and a plain '<' or '>' before a
        // tag stays text without stopping the tags after it.
        chars = AnalysisUtility.ParseText("<color=#GG0000>r</color><color=##0000F>r</color>1 > 0 < 2 <b>x</b><outline-color=#GG0000>o</outline-color>");
        Assert.Equal("rr1 > 0 < 2 xo", Text(chars));
        Assert.Equal(new[] { "", "", "b", "" }, new[] { chars[0], chars[1], chars[12], chars[13] }.Select(Formats));
    }

    [Fact]
    public void CopiedMarkup_ParsesBackToTheSameFormatting()
    {
        FlyingText.Initialize();
        // Written the way the input copies a selection: each character in its own head and tail
        // tags, the user's '<' as U+0004, then cut, and the tag brackets encoded.
        string markup = CmdRichText.GetHeadTag(RichTextTagType.Size, "48")
            + CmdRichText.GetHeadTag(RichTextTagType.Color, MathfHelper.EncodeColor(new Color32(18, 171, 255, 255)))
            + CmdRichText.GetHeadTag(RichTextTagType.Bold, "3") + CmdRichText.GetHeadTag(RichTextTagType.WordArtType, "1")
            + CmdRichText.EncodeUserTag('\u0004')
            + CmdRichText.GetTailTag(RichTextTagType.WordArtType) + CmdRichText.GetTailTag(RichTextTagType.Bold)
            + CmdRichText.GetTailTag(RichTextTagType.Color) + CmdRichText.GetTailTag(RichTextTagType.Size) + "x";
        string copied = CmdRichText.EncodeUserTag(CmdRichText.GetSelectRichText(markup, 0, markup.Length));
        Assert.DoesNotContain('<', copied);
        Assert.Equal(copied, CmdRichText.EncodeUserTag(copied));

        var chars = AnalysisUtility.ParseText(CmdRichText.DeEncodeUserTag(copied));
        Assert.Equal("<x", Text(chars));
        Assert.Equal(new[] { "size=48 color=#12ABFF wordart=Magma b", "" }, chars.Select(Formats));
    }

    [Fact]
    public void GetSelectRichTextAndClearFormatInRange_CutAndStripTheMarkup()
    {
        // The cut counts visible characters, in either order, and opens again the tags open at
        // its start.
        Assert.Equal("<b><i>d</i></b>e", CmdRichText.GetSelectRichText("<b>ab<i>cd</i></b>e", 3, 5));
        Assert.Equal("<b><i>d</i></b>e", CmdRichText.GetSelectRichText("<b>ab<i>cd</i></b>e", 5, 3));
        Assert.Equal("<b>b</b>", CmdRichText.GetSelectRichText("<b>abc</b>", 1, 2));
        Assert.Equal("el", CmdRichText.GetSelectRichText("hello", 1, 3));

        // None strips every tag and turns the escaped brackets back; a type strips only its own.
        string markup = "a<b>b\u0004</b><u>c</u>";
        int start = 0, length = markup.Length;
        Assert.Equal("ab<c", CmdRichText.ClearFormatInRange(markup, ref start, ref length, RichTextTagType.None));
        Assert.Equal(4, length);
        start = 8;
        length = 8;
        Assert.Equal("<b>x</b>y", CmdRichText.ClearFormatInRange("<b>x</b><i>y</i>", ref start, ref length, RichTextTagType.None));
        Assert.Equal(1, length);
        start = 0;
        length = 16;
        Assert.Equal("x<i>y</i>", CmdRichText.ClearFormatInRange("<b>x</b><i>y</i>", ref start, ref length, RichTextTagType.Bold));
    }
}
