/*
 * Drives a FlyingText3DInput component as a user would, by feeding key events to ProcessEvent,
 * setting the selection fields directly and calling its rich-effect and hyperlink methods. The
 * tests then check the text, per-character formatting, links and clipboard that the component
 * leaves behind. Each test gets a fresh camera and input object from the constructor. Dispose
 * destroys them, restores the shared TextCamera and empties the system clipboard, so no test sees
 * another's state. Type and Ctrl advance the engine one step after their events, so the asserts
 * read the state after the edit is applied. Chars, Bold, Links and Format turn the character list
 * into strings, so a whole line's formatting can be compared at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriviZo.FlyingText3D;
using PriviZo.Hyperlink;
using UnityEngine;
using Xunit;

// Clipboard, rich effects on the selection and hyperlinks, driven through FlyingText3DInput in a
// scene as example/Program.cs builds it.
public class ClipboardAndEffectTests : IDisposable
{
    /// <summary>
    /// Text3DSetting.TextCamera is static, so the value found before the test is kept here and put
    /// back in Dispose.
    /// </summary>
    readonly Camera savedCamera = Text3DSetting.TextCamera;
    readonly Camera camera;
    readonly FlyingText3DInput input;

    public ClipboardAndEffectTests()
    {
        // The camera is placed 500 units back along z and set as TextCamera before the input
        // component is added and stepped.
        camera = new GameObject("Main Camera").AddComponent<Camera>();
        camera.transform.position = new Vector3(0, 0, -500);
        Text3DSetting.TextCamera = camera;
        input = new GameObject("Text").AddComponent<FlyingText3DInput>();
        // One engine step lets the new component run before any test sends it events.
        Engine.Step();
    }

    public void Dispose()
    {
        // DestroyImmediate removes the objects now rather than at the end of a frame, so the next
        // test's fresh objects never meet them.
        UnityEngine.Object.DestroyImmediate(input.gameObject);
        UnityEngine.Object.DestroyImmediate(camera.gameObject);
        Text3DSetting.TextCamera = savedCamera;
        // Emptying the clipboard keeps text copied in one test from being pasted in another.
        GUIUtility.systemCopyBuffer = "";
    }

    /// <summary>
    /// Each character is sent as its own KeyDown event, and the engine steps once at the end, so a
    /// whole string costs one step.
    /// </summary>
    void Type(string typed)
    {
        foreach (char c in typed)
        {
            input.ProcessEvent(new Event { type = EventType.KeyDown, character = c });
        }
        Engine.Step();
    }

    // "ab\ncd": the line break is typed on its own, as control characters go in at once.
    void TypeTwoParagraphs(string first, string second)
    {
        Type(first);
        Type("\n");
        Type(second);
    }

    /// <summary>
    /// Sends one KeyDown with only the Control modifier, which is how the tests copy, cut and
    /// paste.
    /// </summary>
    void Ctrl(KeyCode key)
    {
        input.ProcessEvent(new Event { type = EventType.KeyDown, keyCode = key, modifiers = EventModifiers.Control });
        Engine.Step();
    }

    /// <summary>
    /// Writes anchor and focus straight into the component's fields. Anchor may be greater than
    /// focus for a backwards selection. Positions count characters, and a paragraph break counts as
    /// one.
    /// </summary>
    void Select(int anchor, int focus)
    {
        input.selectionAnchorPosition = anchor;
        input.selectionFocusPosition = focus;
    }

    /// <summary>
    /// One entry per character of the text, paragraph breaks included, so an index is also a caret
    /// position: in "Go", break, "to there now", entry 6 is the t of there.
    /// </summary>
    List<ICharInfo> Chars() => ParagraphHelper.GetRangeCharInfos(input.ParagraphInfo, 0, input.text.Length);

    /// <summary>
    /// Returns the value of the first tag of that type; First throws, and the test fails, if the
    /// character has no such tag.
    /// </summary>
    static string Tag(ICharInfo charInfo, RichTextTagType type) => charInfo.richInfo.ConvertToRichInfo().First(t => t.tagType == type).tagValue;

    /// <summary>
    /// Joins only the tag values of a character with ';', so two characters' whole formatting
    /// compares as one string.
    /// </summary>
    static string Format(ICharInfo charInfo) => string.Join(";", charInfo.richInfo.ConvertToRichInfo().Select(t => t.tagValue));

    // Types the text and makes its first five characters bold, the way a user formats them.
    void TypeBoldFirstFive(string typed)
    {
        Type(typed);
        Select(0, 5);
        // The effect applies to the current selection, which Select has just set to characters 0
        // to 5.
        input.SetSelectionRichEffect(RichTextTagType.Bold, "True");
    }

    /// <summary>
    /// One letter per character, 'B' for bold and '-' otherwise; after TypeBoldFirstFive("Hello
    /// World") it reads "BBBBB------".
    /// </summary>
    string Bold() => new string(Chars().Select(c => c.richInfo.isBold ? 'B' : '-').ToArray());

    [Fact]
    public void CopyAndPaste_TheSystemClipboardGetsPlainTextAndAPasteBringsTheFormattingBack()
    {
        TypeBoldFirstFive("a<b>c World");
        // Copies the selection that TypeBoldFirstFive left, characters 0 to 5.
        Ctrl(KeyCode.C);
        // The user's own brackets survive the markup the copy goes through.
        Assert.Equal("a<b>c", GUIUtility.systemCopyBuffer);

        // Pasting over a selection replaces it; the pasted characters are bold again.
        Select(6, 11);
        Ctrl(KeyCode.V);
        // The five characters 6..11 are replaced by the five copied ones, so the length stays 11.
        Assert.Equal("a<b>c a<b>c", input.text);
        Assert.Equal("BBBBB-BBBBB", Bold());
        // The caret ends after the pasted text: 6 + 5 = 11.
        Assert.Equal(11, input.selectionAnchorPosition);

        // A second paste gets characters of its own: formatting one paste leaves the other alone.
        Ctrl(KeyCode.V);
        // The second paste went in at 11, so its characters are 11 to 16; clearing bold there must
        // leave 6 to 11 bold.
        Select(11, 16);
        input.SetSelectionRichEffect(RichTextTagType.Bold, "False");
        Assert.Equal("a<b>c a<b>ca<b>c", input.text);
        Assert.Equal("BBBBB-BBBBB-----", Bold());
    }

    [Fact]
    public void PasteOverASelection_KeepsTheFormatOfThePastedCharacters()
    {
        // Copying the plain "World" and pasting it over the bold "Hello" gives eleven plain
        // characters: pasted text brings its own format, not the format of what it replaces.
        TypeBoldFirstFive("Hello World");
        Select(6, 11);
        Ctrl(KeyCode.C);
        Select(0, 5);
        Ctrl(KeyCode.V);
        Assert.Equal("World World", input.text);
        Assert.Equal("-----------", Bold());
    }

    [Fact]
    public void Copy_TheMarkupOnTheClipboardCarriesTheFormatOfEachCharacter()
    {
        Type("Hi");
        Select(0, 2);
        input.SetSelectionRichEffect(RichTextTagType.Color, "#00FF00");
        input.SetSelectionRichEffect(RichTextTagType.Italic, "True");
        Ctrl(KeyCode.C);
        // Besides the plain system text, TextClipboard holds a markup form of the copy.
        // CmdRichText.DeEncodeUserTag and AnalysisUtility.ParseText turn that markup back into
        // characters, so each one's format can be checked.
        TextClipboard.GetClipboard(out string markup, out _);
        List<ICharInfo> parsed = AnalysisUtility.ParseText(CmdRichText.DeEncodeUserTag(markup));
        Assert.Equal("Hi", new string(parsed.Select(c => c.charStr).ToArray()));
        // EncodeColor turns the parsed color back into the "#00FF00" form the effect was set with.
        Assert.All(parsed, c => Assert.Equal("#00FF00", MathfHelper.EncodeColor(c.richInfo.textFilling.color)));
        Assert.All(parsed, c => Assert.True(c.richInfo.isItalic));
    }

    [Fact]
    public void CutThenAnotherProgramsText_IsPastedAsPlainText()
    {
        TypeBoldFirstFive("Hello World");
        // Cutting removes "Hello", puts its plain text on the system clipboard and leaves the
        // caret where the cut started.
        Ctrl(KeyCode.X);
        Assert.Equal(" World", input.text);
        Assert.Equal("Hello", GUIUtility.systemCopyBuffer);
        Assert.Equal(0, input.selectionAnchorPosition);

        // Another program replaces the clipboard: its text comes in, styled like the caret's
        // neighbour, not the bold characters cut before.
        GUIUtility.systemCopyBuffer = "xyz\r\n";
        // The caret is at the end of " World", after six characters.
        Select(6, 6);
        Ctrl(KeyCode.V);
        // The outside text's "\r\n" arrives as a single "\n", so the text has ten characters.
        Assert.Equal(" Worldxyz\n", input.text);
        Assert.Equal("----------", Bold());
    }

    /// <summary>
    /// Each row sets one tag on one character and reads it back. The optional third value names the
    /// tag to read when it differs from the one set, as MinOutlineWidth is read back as
    /// OutlineWidth.
    /// </summary>
    [Theory]
    [InlineData(RichTextTagType.FontType, "DejaVu Sans Mono")]
    [InlineData(RichTextTagType.Size, "48")]
    [InlineData(RichTextTagType.Color, "#00FF00")]
    [InlineData(RichTextTagType.Bold, "True")]
    [InlineData(RichTextTagType.Italic, "True")]
    [InlineData(RichTextTagType.Underline, "True")]
    [InlineData(RichTextTagType.Strike, "True")]
    [InlineData(RichTextTagType.Shadow, "True")]
    [InlineData(RichTextTagType.Sup, "True")]
    [InlineData(RichTextTagType.Sub, "True")]
    [InlineData(RichTextTagType.Kerning, "2")]
    [InlineData(RichTextTagType.Depth, "8")]
    [InlineData(RichTextTagType.OutlineColor, "#0000FF")]
    [InlineData(RichTextTagType.OutlineWidth, "0.5")]
    [InlineData(RichTextTagType.MinOutlineWidth, "0.5", RichTextTagType.OutlineWidth)]
    [InlineData(RichTextTagType.WordArtType, "2")]
    [InlineData(RichTextTagType.WordArtGlyphType, "1")]
    [InlineData(RichTextTagType.FillType, "2")]
    [InlineData(RichTextTagType.EdgeFillType, "3")]
    [InlineData(RichTextTagType.GradientColor, "{\"angle\":45,\"graidentType\":0,\"direction\":2,\"aperture\":[{\"color\":{\"r\":0,\"g\":255,\"b\":0,\"a\":255},\"position\":0.5}]}")]
    [InlineData(RichTextTagType.EdgeGradientColor, "{\"angle\":90,\"graidentType\":0,\"direction\":2,\"aperture\":[]}")]
    [InlineData(RichTextTagType.Texture, "{\"path\":\"a.png\",\"alpha\":0.5,\"repeat\":true,\"scale\":{\"x\":2,\"y\":2}}")]
    [InlineData(RichTextTagType.EdgeTexture, "{\"path\":\"b.png\",\"alpha\":1,\"repeat\":false,\"scale\":{\"x\":1,\"y\":1}}")]
    public void SetSelectionRichEffect_ChangesOnlyTheSelectedCharacters(RichTextTagType type, string value, RichTextTagType readAs = RichTextTagType.None)
    {
        // Gives "ab", a break and "cd", five characters, so the changed character has neighbours
        // on both sides and in another paragraph.
        TypeTwoParagraphs("ab", "cd");
        // Every character's formatting is recorded before the change, to show afterwards that the
        // others are untouched.
        List<string> before = Chars().Select(Format).ToList();
        // Anchor 2 and focus 1 make a backwards selection covering only 'b', index 1.
        Select(2, 1);
        input.SetSelectionRichEffect(type, value);

        List<ICharInfo> chars = Chars();
        Assert.Equal(value, Tag(chars[1], readAs == RichTextTagType.None ? type : readAs));
        // Every character except 'b', the break and the second paragraph included, keeps its
        // formatting string.
        Assert.Equal(before.Where((f, i) => i != 1), chars.Select(Format).Where((f, i) => i != 1));
    }

    [Fact]
    public void SetSelectionRichEffect_ParagraphTagsChangeTheSelectedParagraphAndRebuild()
    {
        TypeTwoParagraphs("ab", "cd");
        // The first word's x before any change; both lines start here while they are left-aligned.
        float left = input.textInfo.lineInfos[0].wordInfos[0].positionX;
        // The selection 0..1 lies only in the first paragraph, so paragraph tags apply to that
        // paragraph alone.
        Select(0, 1);
        input.SetSelectionRichEffect(RichTextTagType.Align, "Right");
        input.SetSelectionRichEffect(RichTextTagType.LineSpacing, "2");
        // Sideways, set here and again below with only a caret at 1, leaves the first paragraph
        // Right, as the justify check shows.
        input.SetSelectionRichEffect(RichTextTagType.Align, "Sideways");
        Select(1, 1);
        input.SetSelectionRichEffect(RichTextTagType.Align, "Sideways");

        Assert.Equal(new[] { Justify.Right, Justify.Left }, input.ParagraphInfo.Select(p => p.paragraphExtend.justify));
        Assert.Equal(2, input.ParagraphInfo[0].paragraphExtend.lineSpacing);
        Assert.NotEqual(2, input.ParagraphInfo[1].paragraphExtend.lineSpacing);
        // The text is laid out again: the first line moves to the right edge, the second stays.
        Assert.True(input.textInfo.lineInfos[0].wordInfos[0].positionX > left + 100);
        // The second paragraph is left-aligned, so its first word keeps the x it had before.
        Assert.Equal(left, input.textInfo.lineInfos[1].wordInfos[0].positionX);
    }

    [Fact]
    public void ResetSelectonRichEffect_UndoesOneTagOrAll()
    {
        TypeBoldFirstFive("Hello World");
        // The 0..5 selection from TypeBoldFirstFive is still in place, so italic and size go on
        // the same five characters.
        input.SetSelectionRichEffect(RichTextTagType.Italic, "True");
        input.SetSelectionRichEffect(RichTextTagType.Size, "48");

        // Resetting one tag type removes only that effect and keeps italic and size.
        input.ResetSelectonRichEffect(RichTextTagType.Bold);
        // The asserts after the full reset read this same object again, so they rely on the reset
        // changing the character in place.
        ICharInfo h = Chars()[0];
        Assert.False(h.richInfo.isBold);
        Assert.True(h.richInfo.isItalic);
        Assert.Equal(48, h.richInfo.size);

        // With no argument, every effect on the selection is reset, and size returns to
        // Text3DSetting.FontSize.
        input.ResetSelectonRichEffect();
        Assert.False(h.richInfo.isItalic);
        Assert.Equal(Text3DSetting.FontSize, h.richInfo.size);
    }

    [Fact]
    public void GetSelectedTextRichTag_ReportsTheSharedFormattingOrTheDefaults()
    {
        // No text: the defaults from Text3DSetting, or those of the input box.
        Assert.Equal(new[] { "FontType=" + Text3DSetting.FontName, "Size=" + Text3DSetting.FontSize },
            SelectionRichEffect.GetSelectedTextRichTag(new List<IParagraph>(), null).Select(t => t.tagType + "=" + t.tagValue));
        // Bold set while the input is still empty is then reported by the query, which reads the
        // input box's own formatting when there is no text.
        input.SetSelectionRichEffect(RichTextTagType.Bold, "True");
        Assert.Contains(SelectionRichEffect.GetSelectedTextRichTag(input.ParagraphInfo, input), t => t.tagType == RichTextTagType.Bold);

        // Bold is cleared again so the typed text starts plain and only TypeBoldFirstFive's five
        // characters become bold.
        input.SetSelectionRichEffect(RichTextTagType.Bold, "False");
        TypeBoldFirstFive("Hello World");
        Select(0, 2);
        // Color goes only on 0..2, so the five-character selection below has mixed colors.
        input.SetSelectionRichEffect(RichTextTagType.Color, "#00FF00");

        // All of 0..5 share bold and size 36 but not a color, and none is italic; a tag is
        // reported only when every selected character has the same value.
        Select(0, 5);
        List<RichTagInfo> tags = SelectionRichEffect.GetSelectedTextRichTag(input.ParagraphInfo, input);
        Assert.Contains(tags, t => t.tagType == RichTextTagType.Bold && t.tagValue == "True");
        Assert.Contains(tags, t => t.tagType == RichTextTagType.Size && t.tagValue == "36");
        Assert.DoesNotContain(tags, t => t.tagType == RichTextTagType.Color || t.tagType == RichTextTagType.Italic);
        // 4..8 spans bold and plain characters, so bold is no longer shared and is left out.
        Select(4, 8);
        Assert.DoesNotContain(SelectionRichEffect.GetSelectedTextRichTag(input.ParagraphInfo, input), t => t.tagType == RichTextTagType.Bold);
    }

    /// <summary>
    /// Hyperlink data that compares by its url string. Equality by value lets Assert.Equal match a
    /// new Link("a") against the stored one, and ToString supplies the letter that Links prints.
    /// </summary>
    class Link : IHyperlinkData
    {
        readonly string url;

        public Link(string url)
        {
            this.url = url;
        }

        public override bool Equals(object obj) => obj is Link other && other.url == url;

        public override int GetHashCode() => url.GetHashCode();

        public override string ToString() => url;
    }

    // One letter per character: its link, or '-'.
    string Links() => new string(Chars().Select(c => c.hasHyperlink ? c.hyperlinkInfo.hyperlinkData.ToString()[0] : '-').ToArray());

    [Fact]
    public void Hyperlink_MarkFindCopyAndCancel()
    {
        Type("Go here now");
        // 3..7 is "here" in "Go here now".
        Select(3, 7);
        input.SetHyperlinkData(new Link("a"), "here");
        Assert.Equal("---aaaa----", Links());

        // With the caret at 5, the character found is 'r', index 5, just right of the caret; from
        // it GetChooseHyperlinkCharInfos collects the whole run of that link.
        Select(5, 5);
        ICharInfo atCaret = input.GetChooseHyperlinkCharInfo();
        Assert.Equal('r', atCaret.charStr);
        Assert.Equal("here", new string(input.GetChooseHyperlinkCharInfos(atCaret).Select(c => c.charStr).ToArray()));
        // CopyHyperlink returns true and gives the link's data and its text.
        Assert.True(input.CopyHyperlink(out IHyperlinkData data, out string content));
        Assert.Equal(new Link("a"), data);
        Assert.Equal("here", content);

        // With the caret inside the link, cancelling removes the link from all four characters.
        input.CancelHyperlink();
        Assert.Equal("-----------", Links());

        // With no text right of the caret, the name goes in as linked text
        // (AnalysisUtility.ParseTextWithHyperlink).
        Select(11, 11);
        input.SetHyperlinkData(new Link("b"), " more");
        Assert.Equal("Go here now more", input.text);
        Assert.Equal("-----------bbbbb", Links());
    }

    [Fact]
    public void ReplaceSelectionHyperlinkText_ReplacesTheLinkAtTheCaretInAnyParagraph()
    {
        // "here" starts at 6 because the break after "Go" counts as a character.
        TypeTwoParagraphs("Go", "to here now");
        Select(6, 10);
        input.SetHyperlinkData(new Link("a"), "here");

        // A caret at 8, inside the link in the second paragraph, picks that link.
        Select(8, 8);
        // The linked characters 6..10 become "there", and the selection then covers the new text,
        // 6 to 11, ready for the SetHyperlinkData call.
        input.ReplaceSelectionHyperlinkText("there", false);
        Assert.Equal("Go\nto there now", input.text);
        Assert.Equal((6, 11), (input.selectionAnchorPosition, input.selectionFocusPosition));

        // The caller then links the new text.
        input.SetHyperlinkData(new Link("b"), "there");
        Assert.Equal("------bbbbb----", Links());
    }

    [Fact]
    public void PastedPlainText_JoinsALinkInsideItButNotAtItsEnd()
    {
        Type("Go here now");
        Select(3, 7);
        input.SetHyperlinkData(new Link("a"), "here");

        // One character of outside text, pasted twice.
        GUIUtility.systemCopyBuffer = "X";
        // A caret at 5 is inside "here" (3..7), so the pasted X joins the link.
        Select(5, 5);
        Ctrl(KeyCode.V);
        // After the first paste the link spans 3..8, so a caret at 8 is its end and the second X
        // stays outside.
        Select(8, 8);
        Ctrl(KeyCode.V);
        Assert.Equal("Go heXreX now", input.text);
        // In "Go heXreX now", indices 3 to 7 (h, e, X, r, e) are linked, and the X at 8 is not.
        Assert.Equal("---aaaaa-----", Links());
    }

    [Fact]
    public void PastedCharactersJoiningALink_EachGetTheirOwn()
    {
        Type("website do");
        Select(0, 7);
        input.SetHyperlinkData(new Link("a"), "website");
        // 8..10 is the plain "do".
        Select(8, 10);
        Ctrl(KeyCode.C);
        // Pasted at 3, inside the link, "do" joins it.
        Select(3, 3);
        Ctrl(KeyCode.V);
        // Cancelling the link on the first pasted character, 3..4, unlinks that character alone;
        // the second pasted 'o' and the original letters stay linked.
        Select(3, 4);
        input.CancelHyperlink();
        Assert.Equal("webdosite do", input.text);
        Assert.Equal("aaa-aaaaa---", Links());
    }

    [Fact]
    public void SetTextObjectInfo_ClampsTheSizeToTheNewMinimum()
    {
        // ParseTextInfo builds a TextInfo from the input's current one; its size fields are then
        // set and applied through SetTextObjectInfo.
        TextInfo textInfo = TextInfo.ParseTextInfo(input.textInfo);
        (textInfo.textWidth, textInfo.textHeight, textInfo.minSize) = (100, 60, new Vector2(500, 300));
        // A size of 100 by 60 under a minimum of 500 by 300 is raised to the minimum.
        input.SetTextObjectInfo(textInfo, false);
        Assert.Equal((500f, 300f), (input.textInfo.width, input.textInfo.height));
        (textInfo.textWidth, textInfo.textHeight, textInfo.minSize) = (150, 70, new Vector2(60, 30));
        // With a minimum of 60 by 30, 150 by 70 is already larger and stays as it is.
        input.SetTextObjectInfo(textInfo, false);
        Assert.Equal((150f, 70f), (input.textInfo.width, input.textInfo.height));
    }
}
