/*
 * Builds 3D text objects through FlyingText.GetObject and checks where the resulting lines, words,
 * glyph meshes, paragraph numbers, background plane, colliders and materials end up. Each test
 * starts from TextInfo.DefaultTextInfo in Build, edits it by ref through a Setup lambda, and then
 * reads the TextObjectInfo component and the bounds of meshes under TextRoot. Several tests change
 * static Text3DSetting values and restore them in finally blocks, because those values are shared
 * by every test that follows. Objects are removed with DestroyImmediate before each test ends, and
 * Engine.Step is called before checking work the library finishes after the build call returns.
 */
using System;
using System.IO;
using System.Linq;
using PriviZo.FlyingText3D;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Text objects built through FlyingText.GetObject: the layout options, numbering, background,
// colliders and fillings. Latin text is set in DejaVu Sans, Chinese in Droid Sans Fallback.
public class LayoutTests
{
    /// <summary>
    /// Font family names. Build uses Latin unless a test passes Han for Chinese text.
    /// </summary>
    const string Latin = "DejaVu Sans";
    const string Han = "Droid Sans Fallback";
    const string Long = "Hello world, this is some text.";

    /// <summary>
    /// A ref delegate, so a lambda can assign fields of the very TextInfo that Build hands on; a
    /// plain Action over a value type would only change a copy.
    /// </summary>
    delegate void Setup(ref TextInfo info);

    /// <summary>
    /// A static constructor runs once, before the class is first used, so FlyingText is initialised
    /// before any test builds text.
    /// </summary>
    static LayoutTests()
    {
        FlyingText.Initialize();
    }

    /// <summary>
    /// Sets the font before setup runs, so a Setup may still change the family, and returns the
    /// object GetObject builds.
    /// </summary>
    static GameObject Build(string text, Setup setup = null, string font = Latin)
    {
        TextInfo info = TextInfo.DefaultTextInfo();
        info.fontFamilyName = font;
        // A null setup leaves the default info with only the font changed.
        setup?.Invoke(ref info);
        return FlyingText.GetObject(text, info, false);
    }

    // A box of 150 x 60, which the long text overflows.
    static GameObject BuildInSmallBox(string text, Setup setup) => Build(text, (ref TextInfo info) =>
    {
        info.textWidth = 150;
        info.textHeight = 60;
        // The caller's setup runs after the box size is set, so it could still override the 150 x
        // 60.
        setup(ref info);
    });

    // Chinese characters are drawn with the Text3DSetting.FontName font.
    static T WithHanFont<T>(Func<T> build)
    {
        // Keeps the current setting so it can be put back. Only the build inside runs with the
        // Chinese font.
        string fontName = Text3DSetting.FontName;
        Text3DSetting.FontName = Han;
        try
        {
            return build();
        }
        finally
        {
            // Restored even when build throws, since a later test would otherwise draw Chinese in
            // the wrong font.
            Text3DSetting.FontName = fontName;
        }
    }

    // Paragraphs the way the input hands them on: one per line of text, each set up by setup.
    static void Paragraphs(ref TextInfo info, string text, Action<Paragraph> setup)
    {
        // ParseText turns the text and its rich info into character infos, and SplitParagraph
        // groups them into one list per paragraph.
        foreach (var chars in ParagraphHelper.SplitParagraph(AnalysisUtility.ParseText(text, info.richInfo)))
        {
            var paragraph = new Paragraph();
            // The paragraph is set up before its characters are inserted, so the settings are
            // already in place when the characters go in.
            setup(paragraph);
            paragraph.InsertCharInfo(chars, 0);
            info.paragraphInfo.Add(paragraph);
        }
        // Indexes are refreshed once, after every paragraph has been added.
        ParagraphHelper.UpdateAllParagraphIndex(info.paragraphInfo);
    }

    static TextObjectInfo Info(GameObject go) => go.GetComponent<TextObjectInfo>();

    /// <summary>
    /// Tests treat the bounds of this first MeshFilter under TextRoot/CharRoot as the extent of the
    /// drawn glyphs.
    /// </summary>
    static Mesh Glyphs(GameObject go) => go.transform.Find("TextRoot/CharRoot").GetComponentInChildren<MeshFilter>().sharedMesh;

    /// <summary>
    /// Each word holds one character, so joining a line's words gives back that line's text, spaces
    /// included.
    /// </summary>
    static string[] Lines(GameObject go) => Info(go).lineInfos.Select(l => new string(l.wordInfos.Select(w => w.character).ToArray())).ToArray();

    /// <summary>
    /// Builds a one-character text on its own and returns its mesh bounds. The Han family is picked
    /// from the first character, but the drawing font still has to be set with WithHanFont.
    /// </summary>
    static Bounds GlyphBounds(string text, TextDirection direction)
    {
        GameObject go = Build(text, (ref TextInfo info) => info.textDirection = direction, FlyingText.IsChinese(text[0]) ? Han : Latin);
        Bounds bounds = Glyphs(go).bounds;
        Object.DestroyImmediate(go);
        return bounds;
    }

    // The axis a step mostly runs along, with its sign: "+x", "-y", ...
    static string Axis(float x, float y) => Math.Abs(x) > Math.Abs(y) ? (x > 0 ? "+x" : "-x") : (y > 0 ? "+y" : "-y");

    /// <summary>
    /// Each case gives the direction a character advances, the way the next line moves, where the
    /// part below the baseline ends up, and whether "一" stays wider than tall.
    /// </summary>
    [Theory]
    [InlineData(TextDirection.Horizontal, "+x", "-y", "-y", true)]
    [InlineData(TextDirection.Vertical, "-y", "-x", "-x", true)]
    [InlineData(TextDirection.Rotate90, "-y", "-x", "-x", false)]
    [InlineData(TextDirection.Rotate270, "+y", "+x", "+x", false)]
    [InlineData(TextDirection.Accumulation, "-y", "-x", "-y", true)]
    public void Directions_GlyphsRunAlongTheirAxisAndTurnWithIt(TextDirection direction, string advance, string nextLine, string glyphDown, bool hanUpright)
    {
        // "HH\nH" gives two characters on the first line, to measure the advance, and a second
        // line, to measure the step to the next line.
        GameObject go = Build("HH\nH", (ref TextInfo info) => info.textDirection = direction);
        var lines = Info(go).lineInfos;
        WordInfo first = lines[0].wordInfos[0], second = lines[0].wordInfos[1];
        // For Horizontal, the second H lies to the right of the first, so the step reads "+x".
        Assert.Equal(advance, Axis(second.positionX - first.positionX, second.positionY - first.positionY));
        Assert.Equal(nextLine, Axis(lines[1].positionX - lines[0].positionX, lines[1].positionY - lines[0].positionY));
        Object.DestroyImmediate(go);

        // What lies below the baseline of a Latin glyph ends up on the side the glyph was turned
        // to; a Chinese glyph stays upright in vertical and stacked text.
        Vector3 down = GlyphBounds("_", direction).center - GlyphBounds("H", direction).center;
        Assert.Equal(glyphDown, Axis(down.x, down.y));
        // "一" is a single flat stroke, so it is wider than tall while upright and taller than wide
        // once turned.
        Vector3 han = WithHanFont(() => GlyphBounds("一", direction)).size;
        Assert.Equal(hanUpright, han.x > han.y);
    }

    /// <summary>
    /// boxFitsText says whether the box height follows the text or stays at 60. AdaptionByWord fits
    /// even the short "Hi", while NoAdaptionButWrapText changes the height only for the long text.
    /// </summary>
    [Theory]
    [InlineData(TextAdaption.NoAdaption, Long, false)]
    [InlineData(TextAdaption.AdaptionByWordWhenEdit, Long, false)]
    [InlineData(TextAdaption.AdaptionByWord, Long, true)]
    [InlineData(TextAdaption.AdaptionByWord, "Hi", true)]
    [InlineData(TextAdaption.NoAdaptionButWrapText, Long, true)]
    [InlineData(TextAdaption.NoAdaptionButWrapText, "Hi", false)]
    [InlineData(TextAdaption.IndentWhenOverflowed, Long, false)]
    public void Adaption_WrapsAtTheWidthKeepingWordsWholeAndSizesTheBox(TextAdaption adaption, string text, bool boxFitsText)
    {
        GameObject go = BuildInSmallBox(text, (ref TextInfo info) => info.textAdaption = adaption);
        TextObjectInfo info = Info(go);
        string[] lines = Lines(go);
        // Wrapping neither drops nor repeats a character.
        Assert.Equal(text, string.Concat(lines));
        // Every line but the last ends in a space, so breaks fall only after spaces and words stay
        // whole.
        Assert.All(lines.Take(lines.Length - 1), line => Assert.EndsWith(" ", line));
        // 146 is 4 below the 150 width, the same 4 the height check adds to realHeight.
        Assert.All(info.lineInfos, line => Assert.True(line.width <= 146));
        Assert.Equal(150, info.width);
        // For a fitting box the height is realHeight + 4; otherwise it stays the 60 set in
        // BuildInSmallBox.
        Assert.Equal(boxFitsText ? info.realHeight + 4 : 60, info.height, 3);
        if (adaption == TextAdaption.IndentWhenOverflowed)
        {
            // The size shrinks until the text fits the box.
            Assert.True(info.fontSize < 36 && info.realHeight + 4 <= 60);
        }

        // The text box collider follows the box; only NoAdaption adds the box of the whole text.
        BoxCollider[] boxes = go.GetComponents<BoxCollider>();
        // The first BoxCollider always matches the box's width and height.
        Assert.Equal(new Vector2(info.width, info.height), (Vector2)boxes[0].size);
        // NoAdaption leaves the long text overflowing, and that case alone gets a second collider.
        Assert.Equal(adaption == TextAdaption.NoAdaption ? 2 : 1, boxes.Length);
        Object.DestroyImmediate(go);
    }

    /// <summary>
    /// The ASCII comma pulls the 中 before it onto the next line, giving "中中中|中,中". The full-width
    /// comma stays at the end of the first line, past the width, giving "中中中中，|中".
    /// </summary>
    [Theory]
    [InlineData("中中中中,中", "中中中|中,中")]
    [InlineData("中中中中，中", "中中中中，|中")]
    public void Wrap_APhraseAdsorbentMarkTakesTheCharacterBeforeItAlongAndAnOverflowOnceMarkHangs(string text, string lines)
    {
        // Han sets the text's family, and WithHanFont sets the font its Chinese characters are
        // drawn with; the test uses both.
        GameObject go = WithHanFont(() => Build(text, (ref TextInfo info) => info.textWidth = 150, Han));
        Assert.Equal(lines, string.Join("|", Lines(go)));
        Object.DestroyImmediate(go);
    }

    [Fact]
    public void Wrap_AParagraphIndentNarrowsTheLineForWholeWordsToo()
    {
        // An indent of 60 in a width of 260 leaves 200 per line, and the wrap breaks the words by
        // that narrower width.
        GameObject go = Build(Long, (ref TextInfo info) =>
        {
            info.textWidth = 260;
            Paragraphs(ref info, Long, paragraph => paragraph.paddingLeft = 60);
        });
        Assert.Equal(new[] { "Hello ", "world, this ", "is some ", "text." }, Lines(go));
        // Continuation lines start at the indent too, not only the first line.
        Assert.All(Info(go).lineInfos, line => Assert.Equal(60, line.wordInfos[0].positionX));
        Object.DestroyImmediate(go);
    }

    // Where a line's words start and end.
    static (float start, float end) Span(LineInfo line)
    {
        // The last word of a line can be the line break itself, so the span is taken from the last
        // word that is not '\n'.
        WordInfo last = line.wordInfos.Last(w => w.character != '\n');
        return (line.wordInfos[0].positionX, last.positionX + last.width);
    }

    /// <summary>
    /// Block stretches every line but the last, which stays left; Stretch stretches the last line
    /// as well.
    /// </summary>
    [Theory]
    [InlineData(Justify.Left, "left", "left")]
    [InlineData(Justify.Right, "right", "right")]
    [InlineData(Justify.Center, "centre", "centre")]
    [InlineData(Justify.Block, "both", "left")]
    [InlineData(Justify.Stretch, "both", "both")]
    public void Justify_PlacesEachLineInTheTextWidth(Justify justify, string firstLine, string lastLine)
    {
        GameObject go = Build("Hello world, this is text.", (ref TextInfo info) =>
        {
            info.textWidth = 320;
            info.paragraphExtend.justify = justify;
        });
        var lines = Info(go).lineInfos;
        // At a width of 320 this text always takes exactly two lines, so both the first-line and
        // last-line rules are tested.
        Assert.Equal(2, lines.Count);
        foreach (var (line, expected) in new[] { (lines[0], firstLine), (lines[1], lastLine) })
        {
            var (start, end) = Span(line);
            switch (expected)
            {
                case "left":
                    Assert.Equal(0, start, 3);
                    // The end must stay at least 10 short of the right edge at 316, which is 320
                    // less 4, so a stretched line fails this check.
                    Assert.True(end < 306);
                    break;
                case "right":
                    Assert.Equal(316, end, 3);
                    Assert.True(start > 10);
                    break;
                case "centre":
                    // Centred means the gap on the left equals the gap on the right, that is start
                    // = 316 - end.
                    Assert.Equal(316 - end, start, 3);
                    Assert.True(start > 5);
                    break;
                case "both":
                    Assert.Equal(0, start, 3);
                    Assert.Equal(316, end, 3);
                    break;
            }
        }
        // The glyphs follow the layout (the first glyph's ink starts a little after its origin).
        Assert.InRange(Glyphs(go).bounds.min.x - Math.Min(Span(lines[0]).start, Span(lines[1]).start) - 2, 0, 5);
        Object.DestroyImmediate(go);
    }

    [Theory]
    [InlineData(VerticalAlign.Middle, 0.5f, false)]
    [InlineData(VerticalAlign.Lower, 1f, false)]
    [InlineData(VerticalAlign.UpperCenter, 0f, true)]
    [InlineData(VerticalAlign.MiddleCenter, 0.5f, true)]
    [InlineData(VerticalAlign.LowerCenter, 1f, true)]
    public void VerticalAlign_MovesTheTextDownTheBoxAndTheCentreKindsAcrossIt(VerticalAlign align, float down, bool centred)
    {
        // A reference with the default vertical alignment, built in a box of the same width.
        GameObject upper = Build("Hi", (ref TextInfo info) => info.textWidth = 300);
        GameObject go = Build("Hi", (ref TextInfo info) =>
        {
            info.textWidth = 300;
            info.verticalAlign = align;
        });
        TextObjectInfo info = Info(go);
        Vector3 shift = Glyphs(go).bounds.min - Glyphs(upper).bounds.min;
        // The centre kinds move the text right by half of the free width, where 296 is 300 less 4.
        Assert.Equal(centred ? (296 - info.realWidth) / 2 : 0, shift.x, 3);
        // down is the share of the free height the text moves by. For Middle, shift.y = -0.5 *
        // (196 - realHeight).
        Assert.Equal(-down * (196 - info.realHeight), shift.y, 3);
        Object.DestroyImmediate(upper);
        Object.DestroyImmediate(go);
    }

    [Theory]
    [InlineData(LineSpacingFormat.Ratio_1_0, 1f, 1f)]
    [InlineData(LineSpacingFormat.Ratio_Mulit, 2f, 2f)]
    [InlineData(LineSpacingFormat.FixedValue, 60f, 0f)]
    public void LineSpacing_AMultipleOfTheFontLineHeightOrAFixedValue(LineSpacingFormat format, float spacing, float multiple)
    {
        // Line height of the Latin font at size 36. One single-line text is built as a reference.
        float lineHeight = FlyingText.GetLineHeight(Latin, 36, 1);
        GameObject one = Build("Ab");
        GameObject go = Build("Ab\nAb", (ref TextInfo info) => Paragraphs(ref info, "Ab\nAb", paragraph =>
        {
            paragraph.lineSpacing = spacing;
            paragraph.paragraphExtend.lineSpacingFormat = format;
        }));
        // A multiple of 0 marks a fixed spacing. The cases give 1 x lineHeight, 2 x lineHeight and
        // 60 units.
        float step = multiple > 0 ? multiple * lineHeight : spacing;
        var lines = Info(go).lineInfos;
        Assert.Equal(step, lines[0].positionY - lines[1].positionY, 3);
        // Two lines of glyphs are as tall as one line plus one line step.
        Assert.Equal(step + Glyphs(one).bounds.size.y, Glyphs(go).bounds.size.y, 3);
        Object.DestroyImmediate(one);
        Object.DestroyImmediate(go);
    }

    [Theory]
    [InlineData(1f, 1f, 0f)]
    [InlineData(0.5f, 0.5f, 0f)]
    [InlineData(2f, 1f, 36f)]
    public void CharacterSpacing_ScalesTheAdvanceBelowOneAndAddsEmsAboveIt(float spacing, float percent, float add)
    {
        // Scales the character width from font units to size 36.
        float advance = FlyingText.GetCharWidth('A', Latin) * 36 / FlyingText.GetFont(Latin).unitsPerEM;
        GameObject go = Build("AA", (ref TextInfo info) => info.characterSpacing = spacing);
        var words = Info(go).lineInfos[0].wordInfos;
        // Spacing 1 keeps the full advance, 0.5 halves it, and 2 keeps the advance and adds 36,
        // one em at size 36.
        Assert.Equal(advance * percent + add, words[1].positionX - words[0].positionX, 3);
        Vector3 glyphs = Glyphs(go).bounds.size;
        // The two-glyph mesh is as wide as one step plus a lone "A".
        Assert.Equal(words[1].positionX - words[0].positionX + GlyphBounds("A", TextDirection.Horizontal).size.x, glyphs.x, 3);
        Object.DestroyImmediate(go);
    }

    [Fact]
    public void Padding_MovesTheTextInFromTheBoxEdgesAndNarrowsTheLines()
    {
        GameObject plain = Build("Ab");
        GameObject go = Build("Ab", (ref TextInfo info) => info.padding = new Padding { left = 20, right = 20, top = 10, bottom = 10 });
        // The glyphs move 18 right and 8 down, 2 less than the left and top padding.
        Assert.Equal(new Vector3(18, -8, 0), Glyphs(go).bounds.min - Glyphs(plain).bounds.min);
        // The line's maximum width loses both the left and the right padding.
        Assert.Equal(Text3DSetting.TextWidth - 40, Info(go).lineInfos[0].lineMaxWidth);
        Object.DestroyImmediate(plain);
        Object.DestroyImmediate(go);
    }

    [Theory]
    [InlineData(ZAnchor.Front, 0f)]
    [InlineData(ZAnchor.Middle, -0.5f)]
    [InlineData(ZAnchor.Back, -1f)]
    public void ZAnchor_PutsTheFrontTheMiddleOrTheBackOfTheGlyphsAtZero(ZAnchor anchor, float front)
    {
        // A static setting, saved so the finally block can put it back for later tests.
        ZAnchor zAnchor = Text3DSetting.ZAnchor;
        Text3DSetting.ZAnchor = anchor;
        try
        {
            GameObject go = Build("Ab");
            Bounds bounds = Glyphs(go).bounds;
            // Front puts z from 0 to Depth, Middle from -Depth/2 to Depth/2, and Back from -Depth
            // to 0.
            Assert.Equal(front * Text3DSetting.Depth, bounds.min.z, 4);
            Assert.Equal((front + 1) * Text3DSetting.Depth, bounds.max.z, 4);
            Object.DestroyImmediate(go);
        }
        finally
        {
            Text3DSetting.ZAnchor = zAnchor;
        }
    }

    // The box centre, in half widths and heights, for each anchor.
    [Theory]
    [InlineData(TextAnchor.UpperLeft, 1, -1)]
    [InlineData(TextAnchor.UpperCenter, 0, -1)]
    [InlineData(TextAnchor.UpperRight, -1, -1)]
    [InlineData(TextAnchor.MiddleLeft, 1, 0)]
    [InlineData(TextAnchor.MiddleCenter, 0, 0)]
    [InlineData(TextAnchor.MiddleRight, -1, 0)]
    [InlineData(TextAnchor.LowerLeft, 1, 1)]
    [InlineData(TextAnchor.LowerCenter, 0, 1)]
    [InlineData(TextAnchor.LowerRight, -1, 1)]
    public void TextAnchor_MovesTextColliderAndBackgroundTogether(TextAnchor anchor, int x, int y)
    {
        // The reference is built before the anchor changes, so it uses the anchor that was set
        // before, which the data takes as upper left.
        GameObject upperLeft = Build("Ab");
        TextAnchor textAnchor = Text3DSetting.TextAnchor;
        Text3DSetting.TextAnchor = anchor;
        GameObject go;
        try
        {
            // Only the build runs under the changed anchor. The setting is restored before any
            // assertion, so a failure cannot leave it changed.
            go = Build("Ab", (ref TextInfo info) => info.hasBackColor = true);
        }
        finally
        {
            Text3DSetting.TextAnchor = textAnchor;
        }
        Vector2 half = new Vector2(Text3DSetting.TextWidth, Text3DSetting.TextHeight) / 2;
        // For UpperLeft (1, -1) the centre is (half.x, -half.y), and the glyph shift is centre -
        // (half.x, -half.y) = 0, matching the reference. For MiddleCenter the centre is 0 and the
        // glyphs move by (-half.x, half.y).
        Vector2 centre = new Vector2(x * half.x, y * half.y);
        Assert.Equal(centre, (Vector2)go.GetComponents<BoxCollider>()[0].center);
        Assert.Equal(centre, (Vector2)Info(go).backGroundObj.transform.localPosition);
        Assert.Equal(centre - new Vector2(half.x, -half.y), (Vector2)(Glyphs(go).bounds.min - Glyphs(upperLeft).bounds.min));
        Object.DestroyImmediate(upperLeft);
        Object.DestroyImmediate(go);
    }

    [Fact]
    public void Numbering_DrawsEachParagraphsNumberBeforeItsFirstLine()
    {
        GameObject go = Build("Ab\ncd\nef", (ref TextInfo info) =>
        {
            info.paragraphExtend.justify = Justify.Center;
            Paragraphs(ref info, "Ab\ncd\nef", paragraph =>
            {
                paragraph.justify = Justify.Center;
                paragraph.textNumberInfo.NumberType = TextNumberType.NormalNumber;
            });
            // Works out the paragraph numbers once every paragraph has its numbering type.
            ParagraphHelper.UpdateTextNumber(info.paragraphInfo);
        });
        TextObjectInfo info = Info(go);
        Transform numbers = go.transform.Find("TextRoot/TextNumberRoot");
        Assert.Equal(3, numbers.childCount);
        for (int i = 0; i < 3; i++)
        {
            LineInfo line = info.lineInfos[i];
            Transform number = numbers.GetChild(i);
            // Numbers are named "1.", "2." and "3." in paragraph order.
            Assert.Equal((i + 1) + ".", number.name);
            // The digits sit on the line's baseline, in the room kept for them before the line.
            Bounds bounds = number.GetComponentInChildren<MeshFilter>().sharedMesh.bounds;
            // The test takes addPos off the line positions to compare them with the number mesh
            // bounds.
            float start = line.positionX - info.addPos.x;
            Assert.InRange(bounds.min.y - (line.positionY - info.addPos.y), -1, 1);
            // The number lies wholly inside the textNumberWidth room to the left of the line
            // start.
            Assert.True(bounds.min.x > start - line.textNumberWidth && bounds.max.x < start);
        }

        // An update draws them again in the same place, so a rebuild replaces them.
        go = FlyingText.UpdateObject(go, "Ab\ncd\nef", TextInfo.ParseTextInfo(info), false);
        FlyingText.GetObject(go, null, TextInfo.ParseTextInfo(info), false);
        // Lets a frame pass before counting, so the count is taken after the library's pending
        // work is done.
        Engine.Step();
        Assert.Equal(3, go.GetComponentsInChildren<Transform>().Count(t => t.name.EndsWith(".")));
        Object.DestroyImmediate(go);
    }

    // Space before or after a paragraph makes its line taller; its number still stands on the
    // baseline its text is drawn on.
    [Theory]
    [InlineData(20, 0)]
    [InlineData(0, 20)]
    public void Numbering_ANumberStandsOnItsTextsBaselineWithSpaceBeforeOrAfterTheParagraph(float before, float after)
    {
        // Every vertical alignment is tried, since each moves the lines by a different amount.
        foreach (VerticalAlign align in Enum.GetValues(typeof(VerticalAlign)))
        {
            GameObject go = Build("x\ncd\ny", (ref TextInfo info) =>
            {
                info.textHeight = 400;
                info.verticalAlign = align;
                // No paragraph settings here; only the middle paragraph is then numbered and given
                // extra space.
                Paragraphs(ref info, "x\ncd\ny", paragraph => { });
                IParagraph numbered = info.paragraphInfo[1];
                numbered.textNumberInfo.NumberType = TextNumberType.NormalNumber;
                numbered.paragraphExtend.beforeParagraphLineSpacing = before;
                numbered.paragraphExtend.afterParagraphLineSpacing = after;
                ParagraphHelper.UpdateTextNumber(info.paragraphInfo);
            });
            TextObjectInfo info = Info(go);
            WordInfo first = info.lineInfos[1].wordInfos[0];
            Bounds bounds = go.transform.Find("TextRoot/TextNumberRoot").GetComponentInChildren<MeshFilter>().sharedMesh.bounds;
            // The baseline here is the first word's position plus its meshOffset, with addPos
            // taken off.
            Assert.InRange(bounds.min.y - (first.positionY + first.meshOffset.y - info.addPos.y), -1, 1);
            Object.DestroyImmediate(go);
        }
    }

    [Fact]
    public void Numbering_AndAFixedLineSpacingSetOnTheTextReachEveryParagraphOfIt()
    {
        // The numbering and fixed spacing are set only on the text's paragraphExtend, never on a
        // single paragraph.
        Setup setup = (ref TextInfo info) =>
        {
            info.paragraphExtend.numberType = TextNumberType.NormalNumber;
            info.paragraphExtend.lineSpacingFormat = LineSpacingFormat.FixedValue;
            info.paragraphExtend.lineSpacing = 60;
        };
        GameObject go = Build("a\nb\nc", setup);
        void AssertNumberedAndSpaced(int count)
        {
            var lines = Info(go).lineInfos;
            Assert.Equal(Enumerable.Range(1, count).Select(n => n + "."), go.transform.Find("TextRoot/TextNumberRoot").Cast<Transform>().Select(t => t.name));
            Assert.All(Enumerable.Range(1, count - 1), i => Assert.Equal(60, lines[i - 1].positionY - lines[i].positionY, 3));
        }
        AssertNumberedAndSpaced(3);
        // Replacing the text adds a fourth paragraph, which must get number 4 and the 60 spacing
        // as well.
        FlyingText.ReplaceText(go, "a\nb\nc\nd");
        AssertNumberedAndSpaced(4);
        Object.DestroyImmediate(go);

        TextInfo text = TextInfo.DefaultTextInfo();
        setup(ref text);
        text.text = "a\nb";
        // Copied into an interface variable so it can be passed by ref, and the results are then
        // read from assembled rather than from text.
        ITextInfo assembled = text;
        TextDataConversionUtility.AssembleParagraphs(ref assembled);
        // Assembling the paragraphs straight from the text also numbers them 1 and 2 and passes on
        // the fixed spacing.
        Assert.Equal(new[] { 1, 2 }, assembled.paragraphInfo.Select(p => p.textNumberInfo.Number));
        Assert.All(assembled.paragraphInfo, p => Assert.Equal(LineSpacingFormat.FixedValue, p.paragraphExtend.lineSpacingFormat));
    }

    [Fact]
    public void Numbering_ANumberIsPlacedByTheIndentOfItsOwnParagraph()
    {
        // Returns the left edge of the only number mesh when the last paragraph is numbered and
        // has a first-line indent of 150.
        float NumberStart(string text)
        {
            GameObject go = Build(text, (ref TextInfo info) =>
            {
                Paragraphs(ref info, text, paragraph => { });
                IParagraph last = info.paragraphInfo.Last();
                last.textNumberInfo.NumberType = TextNumberType.NormalNumber;
                last.paragraphExtend.specialFormatType = SpecialFormat.FirstLineIndent;
                last.paragraphExtend.measurementsValue = 150;
                ParagraphHelper.UpdateTextNumber(info.paragraphInfo);
            });
            float start = go.transform.Find("TextRoot/TextNumberRoot").GetComponentInChildren<MeshFilter>().sharedMesh.bounds.min.x;
            Object.DestroyImmediate(go);
            return start;
        }
        // The number starts at the same x whether its paragraph comes first or second, so the
        // unindented first paragraph "ab" does not affect it.
        Assert.Equal(NumberStart("cd"), NumberStart("ab\ncd"), 3);
    }

    // Vertical text reads down its columns but Rotate270 reads up them.
    [Theory]
    [InlineData(TextDirection.Vertical, 1)]
    [InlineData(TextDirection.Rotate90, 1)]
    [InlineData(TextDirection.Rotate270, -1)]
    [InlineData(TextDirection.Accumulation, 1)]
    public void Numbering_InVerticalTextEachNumberSitsInItsColumnBeforeTheFirstCharacter(TextDirection direction, int before)
    {
        // Numbers are set on the whole text through paragraphExtend here, and every vertical
        // alignment is tried.
        foreach (VerticalAlign align in Enum.GetValues(typeof(VerticalAlign)))
        {
            GameObject go = Build("ab\ncd\nef", (ref TextInfo info) =>
            {
                info.textHeight = 400;
                info.textDirection = direction;
                info.verticalAlign = align;
                info.paragraphExtend.numberType = TextNumberType.NormalNumber;
            });
            TextObjectInfo info = Info(go);
            Transform numbers = go.transform.Find("TextRoot/TextNumberRoot");
            for (int i = 0; i < 3; i++)
            {
                // Across, the column the line's words stand in; along, the room kept before the
                // line's start, leaving a gap.
                LineInfo line = info.lineInfos[i];
                Bounds bounds = numbers.GetChild(i).GetComponentInChildren<MeshFilter>().sharedMesh.bounds;
                // In vertical text the line runs along y, so its start is the line's y and its
                // column begins at the first word's x.
                float column = line.wordInfos[0].positionX - info.addPos.x, start = line.positionY - info.addPos.y;
                Assert.InRange(bounds.center.x, column, column + line.height);
                // With before = 1 the number's centre is above the start; Rotate270 flips the
                // sign. The number must keep a gap of at least 5 and stay within the
                // textNumberWidth room.
                Assert.InRange(before * (bounds.center.y - start), bounds.extents.y + 5, line.textNumberWidth - bounds.extents.y);
            }
            Object.DestroyImmediate(go);
        }
    }

    [Fact]
    public void Background_APlaneOfTheBackColourBehindTheBox_HiddenWhenTheColourIsOff()
    {
        float zOffset = Text3DSetting.BackgroundColorZOffset;
        // A nonzero offset, so the check on the plane's z can see it.
        Text3DSetting.BackgroundColorZOffset = 5;
        try
        {
            GameObject plain = Build("Ab");
            // With hasBackColor left off, no plane is created at all.
            Assert.Null(Info(plain).backGroundObj);
            Object.DestroyImmediate(plain);

            Color32 colour = new Color32(10, 20, 30, 255);
            GameObject go = Build("Ab", (ref TextInfo info) =>
            {
                info.hasBackColor = true;
                info.backColor = colour;
            });
            // The offset follows the text's z scale, so it stays the same in the text's own space.
            go.transform.localScale = new Vector3(1, 1, 2);
            // Replacing the text rebuilds the plane after the scale change, so the position check
            // below sees the scaled case.
            FlyingText.ReplaceText(go, "Abc");
            GameObject plane = Info(go).backGroundObj;
            Assert.Same(go.transform.Find("TextRoot"), plane.transform.parent);
            Mesh mesh = plane.GetComponent<MeshFilter>().sharedMesh;
            Assert.Equal(12, mesh.vertexCount);
            // The back colour is stored in the mesh's vertex colours.
            Assert.All(mesh.colors32, c => Assert.Equal(colour, c));
            Assert.Equal(new Vector3(Text3DSetting.TextWidth, Text3DSetting.TextHeight, 0), mesh.bounds.size);
            // The plane is centred on the box, half a width right and half a height down, at the z
            // offset of 5.
            Assert.Equal(new Vector3(Text3DSetting.TextWidth / 2, -Text3DSetting.TextHeight / 2, 5), plane.transform.localPosition);
            Assert.StartsWith(StringDefine.BG_MAT, plane.GetComponent<MeshRenderer>().sharedMaterial.name);

            TextInfo update = TextInfo.ParseTextInfo(Info(go));
            update.hasBackColor = false;
            go = FlyingText.UpdateObject(go, "Abc", update, false);
            // Turning the colour off only deactivates the same plane; it is not destroyed.
            Assert.False(plane.activeSelf);
            update.hasBackColor = true;
            update.textWidth = 100;
            // A narrower box with the colour back on, to check that the plane is reused and
            // resized.
            go = FlyingText.UpdateObject(go, "Abc", update, false);
            Assert.True(plane.activeSelf);
            Assert.Same(plane, Info(go).backGroundObj);
            // mesh was read before the updates, so this shows the same Mesh is resized in place to
            // the new width of 100.
            Assert.Equal(100, mesh.bounds.size.x);
            Object.DestroyImmediate(go);
        }
        finally
        {
            // Restored even when an assertion fails, so later tests see the original offset.
            Text3DSetting.BackgroundColorZOffset = zOffset;
        }
    }

    // The second collider holds the whole text and shares the corner where the text starts.
    [Theory]
    [InlineData(TextDirection.Horizontal, -1, 1)]
    [InlineData(TextDirection.Vertical, 1, 1)]
    [InlineData(TextDirection.Rotate270, -1, -1)]
    public void Colliders_TheTextBoxAndTheWholeTextShareTheCornerTheTextStartsIn(TextDirection direction, int cornerX, int cornerY)
    {
        GameObject go = BuildInSmallBox(Long, (ref TextInfo info) => info.textDirection = direction);
        TextObjectInfo info = Info(go);
        BoxCollider[] boxes = go.GetComponents<BoxCollider>();
        Assert.Equal(new Vector3(75, -30, 0), boxes[0].center);
        Assert.Equal(new Vector3(150, 60, Text3DSetting.Depth), boxes[0].size);
        Vector3 whole = new Vector3(Mathf.Max(150, info.realWidth + 4), Mathf.Max(60, info.realHeight + 4), Text3DSetting.Depth);
        Assert.Equal(whole, boxes[1].size);
        Assert.True(whole.x > 150 || whole.y > 60);
        Vector3 corner = new Vector3(cornerX * 0.5f, cornerY * 0.5f, 0);
        Assert.Equal(boxes[0].center + Vector3.Scale(corner, boxes[0].size), boxes[1].center + Vector3.Scale(corner, boxes[1].size));
        Object.DestroyImmediate(go);
    }

    /// <summary>
    /// The materials of the first renderer under CharRoot; the filling tests read their textures
    /// and colours.
    /// </summary>
    static Material[] Materials(GameObject go) => go.transform.Find("TextRoot/CharRoot").GetComponentInChildren<MeshRenderer>().sharedMaterials;

    [Fact]
    public void Filling_AGradientTextTakesItsTextureFromTheGradient()
    {
        // Two stops, red at 0 and blue at 1.
        GameObject go = Build("Ab\ncd", (ref TextInfo info) =>
        {
            info.richInfo.textFilling.fillingType = FillingType.GradientColor;
            info.richInfo.textFilling.gradientColor.aperture.Add(new GradientColor.Stop(new Color32(255, 0, 0, 255), 0));
            info.richInfo.textFilling.gradientColor.aperture.Add(new GradientColor.Stop(new Color32(0, 0, 255, 255), 1));
        });
        // One material per line; the colours come from the texture, left red to right blue.
        Material[] materials = Materials(go);
        Assert.Equal(2, materials.Length);
        foreach (Material material in materials)
        {
            Texture2D texture = (Texture2D)material.GetTexture("_MainTex");
            // Pixel column 0 must be mostly red and column 31 mostly blue, both read on row 16.
            Assert.True(texture.GetPixel(0, 16).r > 0.9f && texture.GetPixel(31, 16).b > 0.9f);
        }
        // The vertex colours stay white, so the texture's colours are not tinted.
        Assert.All(Glyphs(go).colors32, c => Assert.Equal(new Color32(255, 255, 255, 255), c));
        Object.DestroyImmediate(go);
    }

    // A 4 x 2 RGB image.
    const string Png = "iVBORw0KGgoAAAANSUhEUgAAAAQAAAACCAIAAADwyuo0AAAAEElEQVR4nGP4z8AARwzIHABvqgf5gNwAKAAAAABJRU5ErkJggg==";

    [Fact]
    public void Filling_ATextureIsLoadedOnceSharedThroughThePoolAndDroppedWithItsLastText()
    {
        // The image is written to a temporary file because a texture filling is loaded from a
        // path.
        string path = Path.Combine(Path.GetTempPath(), "LayoutTests_filling.png");
        File.WriteAllBytes(path, Convert.FromBase64String(Png));
        Setup texture = (ref TextInfo info) =>
        {
            info.richInfo.textFilling.fillingType = FillingType.Texture;
            info.richInfo.textFilling.texture.path = path;
            info.richInfo.textFilling.texture.alpha = 0.5f;
        };
        try
        {
            GameObject first = Build("Ab\ncd", texture);
            // Right after the build there is no texture yet, and the pool does not hold the path.
            Assert.Null(Materials(first)[0].GetTexture("_MainTex"));
            Texture2D pooled;
            Assert.False(TexturePool.GetTexture(path, out pooled));

            // The image is read through WWW in a coroutine; both lines' materials get it.
            Engine.Step();
            // After one step the loaded texture is in the pool under its path.
            Assert.True(TexturePool.GetTexture(path, out pooled));
            Assert.Equal((4, 2), (pooled.width, pooled.height));
            Assert.All(Materials(first), m => Assert.Same(pooled, m.GetTexture("_MainTex")));
            // The filling's alpha of 0.5 goes into _Color, with the colour channels left white.
            Assert.Equal(new Color(1, 1, 1, 0.5f), Materials(first)[0].GetColor("_Color"));

            // Another text takes it from the pool at once.
            GameObject second = Build("xy", texture);
            // No step is needed here, because the texture is already in the pool.
            Assert.Same(pooled, Materials(second)[0].GetTexture("_MainTex"));
            Object.DestroyImmediate(first);
            // The pool keeps the texture while the second text still uses it.
            Assert.True(TexturePool.GetTexture(path, out pooled));
            Object.DestroyImmediate(second);
            // Destroying the last text that used the texture removes it from the pool.
            Assert.False(TexturePool.GetTexture(path, out pooled));
        }
        finally
        {
            // The temporary file is deleted even if an assertion fails.
            File.Delete(path);
        }
    }
}
