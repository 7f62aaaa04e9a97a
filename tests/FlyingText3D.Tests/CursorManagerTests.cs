/*
 * Checks CursorManager's cursor queue through its shared singleton, which is cleared first because
 * its state and listeners outlive any one test. Queued cursors show only the front entry,
 * ShowCursorRightNow brings a queued type to the front, and removing entries shows the next one or
 * None. Every show and hide is reported through onCaretChange.
 */
using System.Collections.Generic;
using PriviZo.FlyingText3D;
using UnityEngine;
using Xunit;

public class CursorManagerTests
{
    [Fact]
    public void TheCursorQueue_ShowsItsFrontAndReportsEachChange()
    {
        var manager = CursorManager.Instance;
        manager.ClearAll();
        var changes = new List<string>();
        // Records each change as the type plus '+' when shown or '-' when hidden, so the whole
        // sequence is checked at the end.
        manager.onCaretChange.AddListener((type, shown) => changes.Add(type + (shown ? "+" : "-")));
        var drag = new Texture2D(32, 32);
        var forbid = new Texture2D(32, 32);

        manager.EnqueueCursor(PriviZo.FlyingText3D.CursorType.InputText_Drag, drag, Vector2.zero);
        manager.EnqueueCursor(PriviZo.FlyingText3D.CursorType.InputText_Forbid, forbid, Vector2.zero);
        // Only the first queued cursor is shown; a queued type is not queued twice.
        manager.EnqueueCursor(PriviZo.FlyingText3D.CursorType.InputText_Drag, forbid, Vector2.zero);
        Assert.True(manager.IsShowCursor(PriviZo.FlyingText3D.CursorType.InputText_Drag));
        Assert.Same(drag, Cursor.currentTexture);

        // Forbid is already queued with its own texture, so it is shown with that texture rather
        // than the drag texture passed here.
        manager.ShowCursorRightNow(PriviZo.FlyingText3D.CursorType.InputText_Forbid, drag, Vector2.zero);
        Assert.True(manager.IsShowCursor(PriviZo.FlyingText3D.CursorType.InputText_Forbid));
        Assert.Same(forbid, Cursor.currentTexture);

        // Removing the front shows the next one; removing the last falls back to None.
        manager.RemoveCursor(PriviZo.FlyingText3D.CursorType.InputText_Forbid);
        Assert.True(manager.IsShowCursor(PriviZo.FlyingText3D.CursorType.InputText_Drag));
        manager.RemoveCursor(PriviZo.FlyingText3D.CursorType.InputText_Drag);
        Assert.True(manager.IsShowCursor(PriviZo.FlyingText3D.CursorType.None));

        // Drag is shown first, then Forbid in front of it; removing Forbid hides it and shows
        // Drag, and removing Drag shows None.
        Assert.Equal(new[] { "InputText_Drag+", "InputText_Forbid+", "InputText_Forbid-", "InputText_Drag+", "InputText_Drag-", "None+" }, changes);
        // The singleton keeps its listeners, so this test's listener is removed.
        manager.onCaretChange.RemoveAllListeners();
    }
}
