/*
 * FlyingText3DInput is driven with simulated mouse input. The helpers map a point on a glyph to
 * its screen position, then feed presses, moves and releases through Input and Engine.Step. The
 * tests check the caret position, the selection and its highlight mesh, drag-and-drop of selected
 * text, loss of focus and the cursor shown. Click waits past the double-click window first so two
 * clicks are never merged; the double-click test presses directly to merge them on purpose.
 */
using System.Collections.Generic;
using System.Linq;
using PriviZo.FlyingText3D;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using CursorType = PriviZo.FlyingText3D.CursorType;
using Object = UnityEngine.Object;

// The mouse over the input: the camera looks straight at the text box from in front of its middle,
// and the tests point at glyphs through it.
public class InputMouseTests : InputScene
{
    public InputMouseTests()
    {
        // The text box runs right and down from its origin, so its middle is at (TextWidth/2,
        // −TextHeight/2); the camera sits 500 units in front of it.
        camera.transform.position = new Vector3(Text3DSetting.TextWidth / 2, -Text3DSetting.TextHeight / 2, -500);
    }

    // The screen point that shows a point of the input's space (the inverse of ScreenPointToRay).
    Vector3 Screen(Vector3 point)
    {
        // This offset from the camera is projected as if the camera looks along +z without
        // rotation, as the constructor sets it up.
        Vector3 d = item.transform.TransformPoint(point) - camera.transform.position;
        float tan = (float)System.Math.Tan(camera.fieldOfView * Mathf.Deg2Rad * 0.5f);
        // x/z over tan(fov/2)·aspect gives −1..1 across the view, which is shifted and scaled to
        // pixels. A point straight ahead, with d.x = 0, lands at pixelWidth/2.
        return new Vector3((d.x / d.z / (tan * camera.aspect) + 1) * camera.pixelWidth / 2, (d.y / d.z / tan + 1) * camera.pixelHeight / 2, 0);
    }

    // A point on glyph index, fraction of the way along it, in the middle of its line.
    Vector3 On(int index, float fraction)
    {
        // Finds the line that holds the glyph with this index.
        LineInfo line = input.textInfo.lineInfos.First(l => l.wordInfos.Any(w => w.index == index));
        WordInfo word = Word(index);
        // In vertical text the fraction runs down the glyph from its top. In horizontal text it
        // runs right from the glyph's left edge, at the middle of the line's height measured from
        // its tallest character's yMin.
        Vector3 point = input.textDirection == TextDirection.Vertical
            ? new Vector3(line.positionX + line.height / 2, word.positionY + word.width * (1 - fraction), 0)
            : new Vector3(word.positionX + word.width * fraction, line.positionY + line.maxLineHeightChar.rectFont.yMin + line.height / 2, 0);
        // Subtracting addPos takes the layout position into the input's own space before
        // projecting.
        return Screen(point - input.textInfo.addPos);
    }

    void Press(Vector3 at)
    {
        Input.mousePosition = at;
        Input.SetMouseButton(0, true);
        // One step lets the input see the press.
        Engine.Step();
    }

    void Release()
    {
        Input.SetMouseButton(0, false);
        Engine.Step();
    }

    void Click(Vector3 at)
    {
        WaitPastDoubleClick();
        Press(at);
        Release();
    }

    void MoveTo(Vector3 at)
    {
        Input.mousePosition = at;
        Engine.Step();
        Engine.Step();
    }

    static bool Shows(CursorType type) => CursorManager.Instance.IsShowCursor(type);

    [Fact]
    public void AClick_PutsTheCaretAtTheGlyphUnderTheMouse()
    {
        Enable();
        input.Append("abc\ndef");
        // In "abc\ndef", index 5 is 'e'. A quarter of the way across puts the caret before it, at
        // 5. Three quarters across 'b' puts it after 'b', at 2.
        Click(On(5, 0.25f));
        Assert.Equal(5, input.caretPosition);
        Assert.True(input.IsFocus);
        Click(On(1, 0.75f));
        Assert.Equal(2, input.caretPosition);
        Assert.False(input.hasSelection);
    }

    [Fact]
    public void AClickOnVerticalText_PutsTheCaretAtTheGlyphUnderTheMouse()
    {
        Enable();
        input.Append("abc\ndef");
        // The direction changes after the text is in, and the same glyph indices must map to the
        // same caret positions.
        input.textDirection = TextDirection.Vertical;
        Click(On(5, 0.25f));
        Assert.Equal(5, input.caretPosition);
        Click(On(1, 0.75f));
        Assert.Equal(2, input.caretPosition);
    }

    [Fact]
    public void ADrag_SelectsFromThePressToTheMouse()
    {
        List<string> selections = Selections();
        Enable();
        input.Append("abc\ndef");
        WaitPastDoubleClick();
        Press(On(1, 0.25f));
        // From the left of 'b' to the right of 'd' gives the range 1..5, "bc\nd". It spans two
        // lines, so the highlight is two quads of four vertices.
        MoveTo(On(4, 0.75f));
        Assert.Equal("bc\nd", input.selectText);
        Assert.Equal(8, Highlight.GetComponent<MeshFilter>().sharedMesh.vertexCount);
        // Moving back to the left of 'c' shrinks the range to 1..2; Selections records each change
        // as "start..end".
        MoveTo(On(2, 0.25f));
        Release();
        Assert.Equal("b", input.selectText);
        Assert.Equal(new[] { "1..5", "1..2" }, selections);
        // Moving without the button down selects nothing more.
        MoveTo(On(6, 0.75f));
        Assert.Equal("b", input.selectText);
        // Shift+Down starts from the focus, below which lies position 6.
        Key(KeyCode.DownArrow, EventModifiers.Shift);
        Assert.Equal("bc\nde", input.selectText);
    }

    [Fact]
    public void ADoubleClick_SelectsAll()
    {
        Enable();
        input.Append("abc def");
        // The first click only places the caret. The second press comes without waiting, so it
        // falls inside the double-click window and selects everything.
        Click(On(5, 0.25f));
        Assert.False(input.hasSelection);
        Press(On(5, 0.25f));
        Release();
        Assert.True(input.isSellectAll);
        Assert.Equal("abc def", input.selectText);
    }

    [Fact]
    public void AClickOffTheText_EndsEditing_UnlessTheObjectClickedIsExempt()
    {
        var submitted = new List<string>();
        input.onEndEdit.AddListener(submitted.Add);
        Enable();
        input.Append("abc");
        // A box in front of the glyphs takes the click; the event system has it selected.
        GameObject button = new GameObject("Button", typeof(BoxCollider));
        button.transform.position = new Vector3(0, 0, -10);
        button.GetComponent<BoxCollider>().size = new Vector3(1000, 1000, 1);
        EventSystem events = new GameObject("EventSystem").AddComponent<EventSystem>();
        EventSystem.current = events;
        try
        {
            GameObject child = new GameObject("Label");
            child.transform.SetParent(button.transform, false);
            // With InputIgnoreDeactivate on the box, a selected child still counts as the box, so
            // the click leaves the input focused.
            button.AddComponent<InputIgnoreDeactivate>();
            events.SetSelectedGameObject(child);
            Click(On(1, 0.5f));
            Assert.True(input.IsFocus);
            Assert.Empty(submitted);

            // Once includeChild is false, the selected child no longer counts, so the click ends
            // editing and onEndEdit receives the text.
            button.GetComponent<InputIgnoreDeactivate>().includeChild = false;
            Click(On(1, 0.5f));
            Assert.False(input.IsFocus);
            Assert.Equal(new[] { "abc" }, submitted);

            // A click on blank space in the box ends editing before anything is asked.
            Engine.Step();
            // After one more step the input component has disabled itself, and it is switched back
            // on for the next click.
            Assert.False(input.enabled);
            WaitPastDoubleClick();
            input.enabled = true;
            Click(Screen(new Vector3(300, -150, 0)));
            Assert.False(input.IsFocus);
            // Ending the edit a second time sends the same text to onEndEdit again.
            Assert.Equal(new[] { "abc", "abc" }, submitted);
        }
        finally
        {
            // EventSystem.current is static, so it is cleared here; otherwise later tests would
            // see this event system.
            EventSystem.current = null;
            Object.DestroyImmediate(button);
            Object.DestroyImmediate(events.gameObject);
        }
    }

    [Fact]
    public void DraggingASelectedWord_MovesIt_WithTheDragCursor()
    {
        Enable();
        input.Append("abc def");
        // Home, then three Shift+Right presses, select "abc".
        Key(KeyCode.Home);
        Key(KeyCode.RightArrow, EventModifiers.Shift);
        Key(KeyCode.RightArrow, EventModifiers.Shift);
        Key(KeyCode.RightArrow, EventModifiers.Shift);
        Assert.Equal("abc", input.selectText);
        WaitPastDoubleClick();
        // A press inside the selection starts a drag rather than placing the caret.
        Press(On(1, 0.5f));
        Assert.True(Shows(CursorType.InputText_Drag));
        Assert.Same(ObjectPool<Texture2D>.Get(StringDefine.CURSOR_INPUT_DRAG), Cursor.currentTexture);
        // A grey caret marks the drop point.
        MoveTo(On(6, 0.75f));
        Assert.Contains(item.GetComponentsInChildren<MeshRenderer>(), r => r.name == "Caret" && r.gameObject.activeSelf);
        Release();
        // The drop point is after 'f', at the end of "abc def". Once "abc" is taken out, " def"
        // remains, and the moved text lands at its end and stays selected.
        Assert.Equal(" defabc", input.text);
        Assert.Equal("abc", input.selectText);
        Assert.Equal(" defabc", input.textInfo.text);
        Assert.False(Shows(CursorType.InputText_Drag));

        // Dropped in front of where it was.
        WaitPastDoubleClick();
        // In " defabc", index 5 is the 'b' of the moved word, and dropping it before index 0
        // restores "abc def".
        Press(On(5, 0.5f));
        MoveTo(On(0, 0.25f));
        Release();
        Assert.Equal("abc def", input.text);
        Assert.Equal("abc", input.selectText);

        // Dropped outside the box, it is handed on and editing ends.
        var dragOut = new List<string>();
        input.onDragOut.AddListener((text, start, end) => dragOut.Add(text + " " + start + ".." + end));
        WaitPastDoubleClick();
        Press(On(1, 0.5f));
        // This point is left of and above the box, so the drop falls outside it. onDragOut gets
        // the text with its range 0..3, and the text itself is left as it was.
        MoveTo(Screen(new Vector3(-100, 100, 0)));
        Release();
        Assert.Equal(new[] { "abc 0..3" }, dragOut);
        Assert.Equal("abc def", input.text);
        Assert.False(input.IsFocus);
    }

    [Fact]
    public void TheCursor_IsTheIBeamOverTheTextButNotOverTheSelection()
    {
        Enable();
        input.Append("abc def");
        // Over unselected text the cursor is the I-beam.
        MoveTo(On(5, 0.5f));
        Assert.True(Shows(CursorType.InputText_H));
        Assert.Same(ObjectPool<Texture2D>.Get(StringDefine.CURSOR_INPUT_VERTICAL), Cursor.currentTexture);
        Key(KeyCode.Home);
        Key(KeyCode.RightArrow, EventModifiers.Shift);
        Key(KeyCode.RightArrow, EventModifiers.Shift);
        // The mouse is now over the selected "ab", so mouseInSelectWord is set and no custom
        // cursor is shown.
        MoveTo(On(1, 0.5f));
        Assert.True(input.mouseInSelectWord);
        Assert.True(Shows(CursorType.None));
        MoveTo(On(5, 0.5f));
        Assert.False(input.mouseInSelectWord);
        Assert.True(Shows(CursorType.InputText_H));

        // Ending the edit takes the I-beam away.
        input.DeactivateInputField();
        // One step after deactivation lets the cursor change take effect.
        Engine.Step();
        Assert.True(Shows(CursorType.None));
    }
}
