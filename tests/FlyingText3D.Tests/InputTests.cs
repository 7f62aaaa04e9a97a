using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using PriviZo.FlyingText3D;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// FlyingText3DInput driven as the engine drives it: a camera set as Text3DSetting.TextCamera, the
// component added to an object, frames through Engine.Step and keys through ProcessEvent.
public abstract class InputScene : IDisposable
{
    /// <summary>
    /// Made here and destroyed in Dispose; it is the text camera for the whole test.
    /// </summary>
    protected readonly Camera camera;
    protected readonly GameObject item;
    protected readonly FlyingText3DInput input;
    /// <summary>
    /// The settings found at construction, written back by Dispose so the next test sees them
    /// unchanged.
    /// </summary>
    readonly string fontName;
    readonly Camera textCamera;

    protected InputScene()
    {
        // Chinese is drawn with Text3DSetting.FontName; other characters fall back to DejaVu Sans.
        FlyingText.Initialize();
        fontName = Text3DSetting.FontName;
        // The tests expect Chinese characters to render, which this font is set for.
        Text3DSetting.FontName = "Droid Sans Fallback";
        textCamera = Text3DSetting.TextCamera;
        camera = new GameObject("Camera").AddComponent<Camera>();
        Text3DSetting.TextCamera = camera;
        // A press within 0.35 s of the last click stamp counts as a double click, and OnEnable
        // checks for one against a stamp of 0, the clock counting from the start as Unity's does.
        while (Time.realtimeSinceStartup < 0.4f) Thread.Sleep(20);
        // Created inactive, so adding the component does not run its OnEnable until Enable;
        // listeners attached before that see the first focus, as the focus test counts one enter
        // and one focus.
        item = new GameObject("Input");
        item.SetActive(false);
        input = item.AddComponent<FlyingText3DInput>();
    }

    public void Dispose()
    {
        // The button is released and a frame run before anything is destroyed, so no press stays
        // down into the next test.
        Input.SetMouseButton(0, false);
        Engine.Step();
        Input.mousePosition = Vector3.zero;
        Object.DestroyImmediate(item);
        Object.DestroyImmediate(camera.gameObject);
        Text3DSetting.TextCamera = textCamera;
        Text3DSetting.FontName = fontName;
    }

    /// <summary>
    /// Waits 0.4 s, longer than the 0.35 s double-click window, so the next focus is not taken as a
    /// double click.
    /// </summary>
    protected static void WaitPastDoubleClick()
    {
        float start = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < start + 0.4f) Thread.Sleep(20);
    }

    /// <summary>
    /// Activation runs OnEnable, and the frame after it is when the focus test first finds the text
    /// object and a visible caret.
    /// </summary>
    protected void Enable()
    {
        item.SetActive(true);
        Engine.Step();
    }

    /// <summary>
    /// Every character goes in as its own KeyDown event with only character set, all in one frame,
    /// and a single Step applies them together; "ab\rcd" in one call therefore tests ordering
    /// within a frame.
    /// </summary>
    protected void Type(string s)
    {
        foreach (char c in s)
        {
            input.ProcessEvent(new Event { type = EventType.KeyDown, character = c });
        }
        Engine.Step();
    }

    /// <summary>
    /// One event and one frame per key; character stays at its default, so only keyCode and
    /// modifiers carry the press.
    /// </summary>
    protected void Key(KeyCode key, EventModifiers modifiers = EventModifiers.None)
    {
        input.ProcessEvent(new Event { type = EventType.KeyDown, keyCode = key, modifiers = modifiers });
        Engine.Step();
    }

    /// <summary>
    /// The null-conditional makes this null once the caret child is gone, which the deactivation
    /// checks rely on.
    /// </summary>
    protected GameObject Caret => item.transform.Find("Caret")?.gameObject;

    /// <summary>
    /// Glyph mesh under TextRoot/CharRoot; its vertex count grows as characters are added.
    /// </summary>
    protected Mesh CharMesh => input.textInfo.transform.Find("TextRoot/CharRoot").GetComponentInChildren<MeshFilter>().sharedMesh;

    /// <summary>
    /// Searches every line's words by index; First throws if no word has that index.
    /// </summary>
    protected WordInfo Word(int index) => input.textInfo.lineInfos.SelectMany(l => l.wordInfos).First(w => w.index == index);

    // The middle of the caret bar in the input's space.
    protected Vector3 CaretPoint => Caret.transform.localPosition + Caret.GetComponent<MeshFilter>().sharedMesh.bounds.center;

    /// <summary>
    /// Looked up by the child name as it stands; null when the highlight object does not exist.
    /// </summary>
    protected Transform Highlight => item.transform.Find("HightlightMesh");

    // The selections onSelectChange reports, as "anchor..focus".
    protected List<string> Selections()
    {
        var selections = new List<string>();
        // The listener is added at call time, so only selections reported after this call are
        // recorded.
        input.onSelectChange.AddListener((anchor, focus) => selections.Add(anchor + ".." + focus));
        return selections;
    }

    protected void SetCaret(int position)
    {
        // Home goes to the start of the whole text, not of the line, as the caret-move test shows
        // with Home from 12 giving 0, so each Right press then counts one position from 0.
        Key(KeyCode.Home);
        for (int i = 0; i < position; i++) Key(KeyCode.RightArrow);
    }
}

public class InputTests : InputScene
{
    [Fact]
    public void Focus_BuildsTheTextObjectShowsTheCaretAndEndsEditingWithOneSubmit()
    {
        int enter = 0, focus = 0;
        var submitted = new List<string>();
        input.onEnterEdit.AddListener(() => enter++);
        input.onFocus.AddListener(() => focus++);
        input.onEndEdit.AddListener(submitted.Add);
        Enable();

        TextObjectInfo textObject = item.GetComponentInChildren<TextObjectInfo>();
        Assert.Same(textObject, input.textInfo);
        Assert.Same(item.transform, textObject.transform.parent);
        Assert.True(input.IsFocus);
        Assert.Equal((1, 1), (enter, focus));
        Assert.True(Caret.activeSelf);
        Assert.True(Caret.GetComponent<MeshFilter>().sharedMesh.vertexCount > 0);

        Type("ab");
        Assert.Equal(2, input.caretPosition);
        Key(KeyCode.A, EventModifiers.Control);
        Assert.NotNull(Highlight);

        // Two frames are run before the checks, and only one onEndEdit call is expected for the
        // deactivation.
        input.DeactivateInputField();
        Engine.Step();
        Engine.Step();
        Assert.False(input.IsFocus);
        Assert.False(input.enabled);
        Assert.Null(Caret);
        Assert.Null(Highlight);
        Assert.Equal(new[] { "ab" }, submitted);

        // A text object already below the input is kept, and the caret goes to its end.
        WaitPastDoubleClick();
        // The wait keeps this re-enable from counting as a double click against the earlier focus.
        input.enabled = true;
        Assert.Same(textObject, input.textInfo);
        Assert.Equal(2, input.caretPosition);
        Assert.True(Caret.activeSelf);
        // Disabling the component while editing submits as well.
        input.enabled = false;
        Assert.Equal(new[] { "ab", "ab" }, submitted);
    }

    [Fact]
    public void Typing_CharactersChineseEnterAndTab_ChangeTheTextAndTheMeshes()
    {
        var values = new List<string>();
        // Records the second argument, the text, after each change.
        input.onValueChange.AddListener((t, s) => values.Add(s));
        Enable();
        Type("ab");
        int abVertices = CharMesh.vertexCount;
        Type("你");
        Assert.True(CharMesh.vertexCount > abVertices);
        // Enter comes as Unity sends it: the Return key, then its character.
        Key(KeyCode.Return);
        Type("\n");
        // A tab goes in only while the Tab key is held.
        Type("\t");
        Input.SetKey(KeyCode.Tab, true);
        Type("\t");
        Input.SetKey(KeyCode.Tab, false);
        Type("c");
        Assert.Equal("ab你\n\tc", input.text);
        // The caret ends at the text's length, 6, after six inserted characters.
        Assert.Equal(6, input.caretPosition);
        Assert.Equal(new[] { "ab", "ab你", "ab你\n", "ab你\n\t", "ab你\n\tc" }, values);
        Assert.Equal(2, input.ParagraphInfo.Count);
        Assert.Equal(2, input.textInfo.lineInfos.Count);
        Assert.Equal("ab你\n\tc", input.textInfo.text);
    }

    [Fact]
    public void Typing_AnEnterAmongCharactersInOneFrame_KeepsTheOrderTyped()
    {
        Enable();
        Type("ab\rcd");
        // The '\r' typed in the middle becomes '\n' and stays between "ab" and "cd".
        Assert.Equal("ab\ncd", input.text);
        input.InsertChar('x');
        // A newline from InsertChar takes effect at once while plain characters wait for the
        // frame, as the InsertChar test shows; the expected text still has the pending 'x' before
        // the break.
        input.InsertChar('\n');
        input.InsertChar('y');
        Engine.Step();
        Assert.Equal("ab\ncdx\ny", input.text);
    }

    [Fact]
    public void TheCaretAfterAFinalEnter_IsOnTheNewLine()
    {
        Enable();
        Type("Hello\r");
        Vector3 afterEnter = CaretPoint;
        // Typing x and stepping back puts the caret at position 6 again, the place right after the
        // Enter, so its height must match.
        Type("x");
        Key(KeyCode.LeftArrow);
        Assert.Equal(CaretPoint.y, afterEnter.y, 1);
    }

    [Fact]
    public void InsertCharInsertStringAppendAndReplaceAll_EditAtTheCaret()
    {
        Enable();
        input.InsertChar('a');
        input.InsertChar('b');
        // Plain characters from InsertChar are held until the next frame.
        Assert.Equal("", input.text);
        Engine.Step();
        Assert.Equal("ab", input.text);
        input.InsertChar('\n');
        Assert.Equal("ab\n", input.text);
        // From 3 ("ab\n", caret at the end) two Left presses give 1, where "xy" goes in.
        Key(KeyCode.LeftArrow);
        Key(KeyCode.LeftArrow);
        input.InsertString("xy");
        Assert.Equal("axyb\n", input.text);
        Assert.Equal(3, input.caretPosition);
        // Append inserts at the caret, not at the end: with the caret at 3, "axyb\n" becomes
        // "axy1\n2b\n" and the caret moves 3 on to 6.
        input.Append("1\n2");
        Assert.Equal("axy1\n2b\n", input.text);
        Assert.Equal(6, input.caretPosition);
        Assert.Equal(2, input.ParagraphInfo.Count);

        input.ReplaceAll("new");
        Assert.Equal("new", input.text);
        // The caret goes to the end of the replaced text.
        Assert.Equal(3, input.caretPosition);
        Assert.Single(input.ParagraphInfo);
        Assert.Equal("new", input.textInfo.text);
    }

    [Theory]
    [InlineData(KeyCode.Backspace, 3, "abcd", 2)]
    [InlineData(KeyCode.Delete, 2, "abcd", 2)]
    [InlineData(KeyCode.Backspace, 5, "ab\nc", 4)]
    [InlineData(KeyCode.Delete, 0, "b\ncd", 0)]
    [InlineData(KeyCode.Backspace, 0, "ab\ncd", 0)]
    [InlineData(KeyCode.Delete, 5, "ab\ncd", 5)]
    public void Deleting_AtTheCaret(KeyCode key, int caret, string expected, int expectedCaret)
    {
        // Trace: Backspace at 3 removes the break, joining "ab" and "cd" with the caret at 2;
        // Backspace at 0 and Delete at 5 have nothing to remove, so no value is reported.
        const string text = "ab\ncd";
        Enable();
        input.Append(text);
        SetCaret(caret);
        var values = new List<string>();
        input.onValueChange.AddListener((t, s) => values.Add(s));
        Key(key);
        Assert.Equal(expected, input.text);
        // An unchanged text must report nothing; a changed one exactly once.
        Assert.Equal(expected == text ? new string[0] : new[] { expected }, values);
        Assert.Equal(expectedCaret, input.caretPosition);
        // One line per paragraph after the edit, so the line layout is rebuilt too.
        Assert.Equal(expected.Split('\n').Length, input.textInfo.lineInfos.Count);
        Assert.Equal(expected, input.textInfo.text);
    }

    [Theory]
    [InlineData(KeyCode.Backspace)]
    [InlineData(KeyCode.Delete)]
    public void Deleting_ASelection_RemovesItWhicheverWayItRuns(KeyCode key)
    {
        Enable();
        input.Append("ab\ncd");
        // Selected backwards, from 4 to 1.
        SetCaret(4);
        Key(KeyCode.LeftArrow, EventModifiers.Shift);
        Key(KeyCode.LeftArrow, EventModifiers.Shift);
        Key(KeyCode.LeftArrow, EventModifiers.Shift);
        Assert.Equal("b\nc", input.selectText);
        Key(key);
        Assert.Equal("ad", input.text);
        Assert.Equal(1, input.caretPosition);
        Assert.False(input.hasSelection);
        Assert.Single(input.ParagraphInfo);
    }

    [Fact]
    public void CaretMoves_LeftRightUpDownHomeEnd_ReportEachMove()
    {
        var moves = new List<int>();
        input.onCaretPositionChange.AddListener(moves.Add);
        Enable();
        input.Append("abcd\nab\nabcd");
        moves.Clear();
        Key(KeyCode.Home);
        Key(KeyCode.LeftArrow);
        Key(KeyCode.RightArrow);
        Key(KeyCode.RightArrow);
        Key(KeyCode.RightArrow);
        Key(KeyCode.RightArrow);
        // Down to the shorter line stops at its end; the next Down goes back to the column. On
        // the last and the first line the caret stays.
        Key(KeyCode.DownArrow);
        Key(KeyCode.DownArrow);
        Key(KeyCode.DownArrow);
        Key(KeyCode.UpArrow);
        Key(KeyCode.UpArrow);
        Key(KeyCode.UpArrow);
        // Home and End start a new column.
        Key(KeyCode.Home);
        Key(KeyCode.DownArrow);
        Key(KeyCode.End);
        Key(KeyCode.UpArrow);
        Key(KeyCode.LeftArrow);
        input.MoveTextStart(false);
        input.MoveTextEnd(false);
        // Trace on "abcd\nab\nabcd": Home 0, Left at 0 is not reported, Right to 4, Down to 7 (end
        // of "ab"), Down to 12, the third Down is not reported, Up 7, Up 4, the third Up not
        // reported, Home 0, Down 5, End 12, Up 7, Left 6, then 0 and 12.
        Assert.Equal(new[] { 0, 1, 2, 3, 4, 7, 12, 7, 4, 0, 5, 12, 7, 6, 0, 12 }, moves);
        Assert.Equal(12, input.caretPosition);
        Assert.False(input.hasSelection);
    }

    [Fact]
    public void LineMoves_FromASelection_StartAtTheFocusOrTheEndItCollapsesTo()
    {
        Enable();
        input.Append("Hello\nWorld");
        void Select(int anchor, int focus, KeyCode key, EventModifiers modifiers)
        {
            SetCaret(anchor);
            // Builds a selection with anchor at anchor and focus at focus before pressing key.
            for (int p = anchor; p < focus; p++) Key(KeyCode.RightArrow, EventModifiers.Shift);
            Key(key, modifiers);
        }
        // Line moves go by the caret's place on screen, not a character count: position 4 sits
        // after "Hell", which falls within "Wor" below, so the focus lands on 9.
        Select(1, 4, KeyCode.DownArrow, EventModifiers.Shift);
        Assert.Equal("ello\nWor", input.selectText);
        // Without Shift the selection collapses to its end at 4 and the caret moves down from
        // there to 9.
        Select(1, 4, KeyCode.DownArrow, EventModifiers.None);
        Assert.Equal((9, false), (input.caretPosition, input.hasSelection));
        // From 10, after "Worl", the point above lies past "Hello", so the focus goes to 5, its
        // end.
        Select(7, 10, KeyCode.UpArrow, EventModifiers.Shift);
        Assert.Equal((7, 5), (input.selectionAnchorPosition, input.selectionFocusPosition));
    }

    [Fact]
    public void LineUp_OntoNoWord_LeavesTheCaret()
    {
        // Right-aligned in two columns, the point above a line's end lies on the column edge,
        // where no word is hit.
        Enable();
        input.Append("ab\ncd\nef");
        input.fontAlign = Justify.Right;
        // The new alignment and column count take effect only through UpdateText.
        input.textInfo.columnCount = 2;
        input.UpdateText();
        // Position 5 is the end of the middle line "cd".
        SetCaret(5);
        Key(KeyCode.UpArrow);
        Assert.Equal(5, input.caretPosition);
    }

    // The directions in which a line runs and in which the lines follow one another.
    static Vector3 Along(TextDirection direction) => direction == TextDirection.Horizontal ? Vector3.right : direction == TextDirection.Rotate270 ? Vector3.up : Vector3.down;

    /// <summary>
    /// Vertical, Rotate90 and Accumulation share vectors here: lines run down and follow one
    /// another leftwards.
    /// </summary>
    static Vector3 Across(TextDirection direction) => direction == TextDirection.Horizontal ? Vector3.down : direction == TextDirection.Rotate270 ? Vector3.right : Vector3.left;

    [Theory]
    [InlineData(TextDirection.Horizontal, KeyCode.RightArrow)]
    [InlineData(TextDirection.Vertical, KeyCode.DownArrow)]
    [InlineData(TextDirection.Rotate90, KeyCode.DownArrow)]
    [InlineData(TextDirection.Rotate270, KeyCode.UpArrow)]
    [InlineData(TextDirection.Accumulation, KeyCode.DownArrow)]
    public void TheCaretObject_SitsAtTheCaretInEachTextDirection(TextDirection direction, KeyCode next)
    {
        Enable();
        input.Append("ab\ncd");
        input.textDirection = direction;
        Key(KeyCode.Home);
        // Word 2 is skipped here; the widths come from words 0, 1, 3 and 4 of "ab\ncd".
        float a = Word(0).width, c = Word(3).width;
        // How far along its line each position lies, past the glyphs before it.
        float[] along = { 0, a, a + Word(1).width, 0, c, c + Word(4).width };
        Vector3 lineStart = CaretPoint;
        // Positions 1 to 5; at 3 the caret has passed the break and starts the second line.
        for (int p = 1; p <= 5; p++)
        {
            Key(next);
            Assert.Equal(p, input.caretPosition);
            Assert.True(Caret.activeSelf);
            Vector3 point = CaretPoint;
            // After the break the caret starts the next line, one line height across.
            float across = p == 3 ? input.textInfo.lineInfos[0].height : 0;
            Assert.Equal(across, Vector3.Dot(point - lineStart, Across(direction)), 2);
            // Along-line distances on the second line are measured from its own start.
            if (p == 3) lineStart = point;
            Assert.Equal(along[p], Vector3.Dot(point - lineStart, Along(direction)), 2);
        }

        // RefreshCaretPosition puts the caret object where the text object is.
        input.localPositionOffset = new Vector3(5, 6, 0);
        // With the offset set, the caret object itself is expected at exactly the offset.
        input.RefreshCaretPosition();
        Assert.Equal(new Vector3(5, 6, 0), Caret.transform.localPosition);
    }

    // Per direction: the keys to the next and the previous character, and to the next and the
    // previous line.
    [Theory]
    [InlineData(TextDirection.Horizontal, KeyCode.RightArrow, KeyCode.LeftArrow, KeyCode.DownArrow, KeyCode.UpArrow)]
    [InlineData(TextDirection.Vertical, KeyCode.DownArrow, KeyCode.UpArrow, KeyCode.LeftArrow, KeyCode.RightArrow)]
    [InlineData(TextDirection.Rotate90, KeyCode.DownArrow, KeyCode.UpArrow, KeyCode.LeftArrow, KeyCode.RightArrow)]
    [InlineData(TextDirection.Rotate270, KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.RightArrow, KeyCode.LeftArrow)]
    [InlineData(TextDirection.Accumulation, KeyCode.DownArrow, KeyCode.UpArrow, KeyCode.LeftArrow, KeyCode.RightArrow)]
    public void LineMoves_KeepTheColumnAndStopAtTheFirstAndLastLineInEachTextDirection(TextDirection direction, KeyCode next, KeyCode previous, KeyCode nextLine, KeyCode previousLine)
    {
        Enable();
        input.Append("ab\ncd\ne");
        input.textDirection = direction;
        Key(KeyCode.Home);
        Key(next);
        // The caret is at 2, the end of "ab".
        Key(next);
        var positions = new List<int>();
        foreach (KeyCode key in new[] { nextLine, nextLine, nextLine, previousLine, previousLine, previousLine })
        {
            Key(key);
            positions.Add(input.caretPosition);
        }
        // Down from 2 goes to 5, the end of "cd", then to 7 at the end of "e"; the third move
        // stays, and the moves back mirror this to 2.
        Assert.Equal(new[] { 5, 7, 7, 5, 2, 2 }, positions);

        // With Shift, a line move from the last line goes to the end of the text, and one from
        // the first line to its start.
        Key(KeyCode.End);
        // End gives 7 and previous gives 6, just before "e".
        Key(previous);
        Key(nextLine, EventModifiers.Shift);
        // From the last line the Shift move reaches the text end, 7, selecting "e".
        Assert.Equal("e", input.selectText);
        Key(KeyCode.Home);
        // Home then next leaves the caret at 1, after "a".
        Key(next);
        Key(previousLine, EventModifiers.Shift);
        Assert.Equal("a", input.selectText);
    }

    [Fact]
    public void Selection_ShiftWithArrowsHomeEndAndSelectAll_IsReportedAndHighlighted()
    {
        List<string> selections = Selections();
        Enable();
        input.Append("ab\ncd");
        Key(KeyCode.Home);
        Key(KeyCode.RightArrow);
        Vector3 caretAt1 = CaretPoint;
        Key(KeyCode.RightArrow);
        Vector3 caretAt2 = CaretPoint;
        Key(KeyCode.LeftArrow);
        // The selection runs from 1 to 2, over "b", and the caret is hidden while it exists.
        Key(KeyCode.RightArrow, EventModifiers.Shift);
        Assert.Equal("b", input.selectText);
        Assert.False(Caret.activeSelf);

        // One quad over the selected glyph, from the caret place before it to the one after it,
        // across the line.
        Vector3[] quad = Highlight.GetComponent<MeshFilter>().sharedMesh.vertices.Select(v => v + Highlight.localPosition).ToArray();
        Assert.Equal(4, quad.Length);
        Bounds caretBar = Caret.GetComponent<MeshFilter>().sharedMesh.bounds;
        // The quad's horizontal extent matches the caret places at 1 and 2 to two decimals.
        Assert.Equal(caretAt1.x, quad.Min(v => v.x), 2);
        Assert.Equal(caretAt2.x, quad.Max(v => v.x), 2);
        Assert.Equal(caretBar.min.y, quad.Min(v => v.y), 1);
        Assert.Equal(caretBar.max.y, quad.Max(v => v.y), 1);

        // Back to no selection, then down to the same column of the next line.
        Key(KeyCode.LeftArrow, EventModifiers.Shift);
        Assert.True(Caret.activeSelf);
        // Back at 1, Shift+Down moves the focus to 4, the same column on "cd".
        Key(KeyCode.DownArrow, EventModifiers.Shift);
        Assert.Equal("b\nc", input.selectText);
        // A quad for each line the selection touches.
        Assert.Equal(8, Highlight.GetComponent<MeshFilter>().sharedMesh.vertexCount);
        Key(KeyCode.End, EventModifiers.Shift);
        Assert.Equal("b\ncd", input.selectText);
        Key(KeyCode.Home, EventModifiers.Shift);
        Assert.Equal("a", input.selectText);
        Key(KeyCode.A, EventModifiers.Control);
        Assert.True(input.isSellectAll);
        Assert.Equal("ab\ncd", input.selectText);
        input.SelectAll();
        // Trace: 1..2 from Shift+Right, the collapse back to 1 is not listed, 1..4 from
        // Shift+Down, 1..5 from End, 1..0 from Home; select-all puts the anchor at 5 and focus at
        // 0, and SelectAll reports it again though unchanged.
        Assert.Equal(new[] { "1..2", "1..4", "1..5", "1..0", "5..0", "5..0" }, selections);
        Assert.Equal(8, Highlight.GetComponent<MeshFilter>().sharedMesh.vertexCount);
        // Clearing hides the highlight at once; the next frame removes the object.
        input.ClearHightLight();
        Assert.False(Highlight.gameObject.activeSelf);
        Engine.Step();
        Assert.Null(Highlight);

        // Without Shift the selection collapses, and the frame takes the highlight away.
        input.GenerateHightlight();
        // Right without Shift collapses the 5..0 selection to 5 instead of stepping from the focus
        // at 0.
        Key(KeyCode.RightArrow);
        Assert.Equal(5, input.caretPosition);
        Assert.False(input.hasSelection);
        Engine.Step();
        Assert.Null(Highlight);
        Assert.True(Caret.activeSelf);
    }

    /// <summary>
    /// Builds a pending style tag of the given type and value.
    /// </summary>
    static InputRichTag Tag(RichTextTagType type, string value) => new InputRichTag { richTagType = type, richTagValue = value };

    /// <summary>
    /// The one character at index, read from the paragraph data.
    /// </summary>
    ICharInfo Char(int index) => ParagraphHelper.GetRangeCharInfos(input.ParagraphInfo, index, index + 1)[0];

    [Fact]
    public void InputRichTags_StyleWhatIsTypedNext()
    {
        Enable();
        Type("ab");
        input.AddInputRichTagInfo(Tag(RichTextTagType.Bold, "true"));
        input.AddInputRichTagInfo(Tag(RichTextTagType.Color, "#00FF00"));
        input.AddInputRichTagInfo(Tag(RichTextTagType.Italic, "true"));
        // Italic is added and removed before typing, so only bold and green apply to the next
        // character.
        input.RemoveInputRichTag(RichTextTagType.Italic);
        Type("c");
        Assert.Equal("abc", input.text);
        Assert.False(Char(1).richInfo.isBold);
        Assert.True(Char(2).richInfo.isBold);
        Assert.False(Char(2).richInfo.isItalic);
        Assert.Equal(new Color32(0, 255, 0, 255), Char(2).richInfo.textFilling.color);
        Assert.NotEqual(new Color32(0, 255, 0, 255), Char(1).richInfo.textFilling.color);

        // Deleting a character keeps its style for what is typed in its place.
        Key(KeyCode.Backspace);
        // After Backspace the deleted character's style is pending again.
        Assert.Contains(input.listInputRichTag, t => t.richTagType == RichTextTagType.Bold);
        Type("x");
        Assert.Equal("abx", input.text);
        Assert.True(Char(2).richInfo.isBold);
        Assert.Equal(new Color32(0, 255, 0, 255), Char(2).richInfo.textFilling.color);
        Assert.False(Char(1).richInfo.isBold);
        // A caret move drops what was pending.
        Key(KeyCode.LeftArrow);
        // The pending style list is emptied by the caret move.
        Assert.Empty(input.listInputRichTag);
    }
}
