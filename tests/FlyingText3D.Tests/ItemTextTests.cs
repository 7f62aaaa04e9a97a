/*
 * ItemText holds a text item's content and format. ParseTo builds its 3D text object under a
 * holder transform, and UpdateText rebuilds that object after properties change. The tests read
 * back the generated character mesh, the holder's transform and box collider, and the
 * TextObjectInfo component. They also round-trip settings through TextInfo and check depth with
 * word art, rich-text parsing, defaults taken from Text3DSetting and a few static helpers. Every
 * test destroys the objects it created, and tests that change shared settings or the log callback
 * restore them.
 */
using System.Collections.Generic;
using System.Linq;
using PriviZo.FlyingText3D;
using PriviZo.FlyingText3D.ItemText;
using UnityEngine;
using Xunit;

public class ItemTextTests
{
    static Mesh CharMesh(Transform holder)
    {
        // The glyph geometry is the shared mesh of the first MeshFilter under TextRoot/CharRoot of
        // the text object.
        return holder.GetComponentInChildren<TextObjectInfo>().transform.Find("TextRoot/CharRoot").GetComponentInChildren<MeshFilter>().sharedMesh;
    }

    static ItemText NewItem(string text)
    {
        var item = new ItemText();
        // Before ParseTo, ReplaceText only stores the text; the test further down shows that the
        // attempted rebuild logs a single warning.
        item.ReplaceText(text);
        return item;
    }

    [Fact]
    public void ParseTo_BuildsTheTextUnderAHolderPlacedFromTheStoredTransform()
    {
        var root = new GameObject("root");
        ItemText item = NewItem("Hello");
        item.LocalPosition = new Vector3(1, 2, 3);
        item.LocalRotation = new Vector3(0, 30, 0);
        item.LocalScale = new Vector3(2, 2, 2);
        // The box fits the text, so its size differs from the default one the item starts with.
        item.TextAdaption = TextAdaption.AdaptionByWord;
        // ParseTo returns a holder parented to the given transform, with the stored local
        // position, rotation and scale applied.
        Transform holder = item.ParseTo(root.transform);
        Engine.Step();

        Assert.Same(root.transform, holder.parent);
        Assert.Equal(new Vector3(1, 2, 3), holder.localPosition);
        Assert.Equal(30, holder.localEulerAngles.y, 3);
        Assert.Equal(new Vector3(2, 2, 2), holder.localScale);
        TextObjectInfo info = holder.GetComponentInChildren<TextObjectInfo>();
        Assert.Same(holder, info.transform.parent);
        Assert.Equal("Hello", info.text);
        Assert.True(CharMesh(holder).vertexCount > 0);
        // The colliders are on the holder now, none is left on the text object.
        Assert.Empty(info.GetComponents<BoxCollider>());
        // With the box adapted to one short word, the height lies between 1 and half the default
        // height.
        Assert.InRange(info.height, 1, Text3DSetting.TextHeight / 2);
        // Width, Height and Depth on the item follow the built text object; Depth is the default
        // from Text3DSetting.
        Assert.Equal((info.width, info.height, Text3DSetting.Depth), (item.Width, item.Height, item.Depth));
        // The holder's collider is sized to the item's width, height and depth.
        Assert.Equal(new Vector3(item.Width, item.Height, item.Depth), holder.GetComponent<BoxCollider>().size);
        Object.DestroyImmediate(root);
    }

    [Fact]
    public void UpdateText_RebuildsTheObjectAfterAPropertyChange()
    {
        ItemText item = NewItem("Hello\nWorld");
        // With a null parent, the holder is placed at the scene root.
        Transform holder = item.ParseTo(null);
        Bounds before = CharMesh(holder).bounds;

        // Vertical text stands in columns from the right edge; a wider padding moves it left.
        item.TextDirection = TextDirection.Vertical;
        item.UpdateText();
        Bounds vertical = CharMesh(holder).bounds;
        // Vertical text is taller than wide, and its columns start in the right half of the box.
        Assert.True(vertical.size.y > vertical.size.x && vertical.min.x > Text3DSetting.TextWidth / 2);
        float right = item.Padding.right;
        item.HorizontalPaddingWidth = 40;
        item.UpdateText();
        // HorizontalPaddingWidth is split between the sides, so 40 makes the right padding 20. The
        // text moves left by 20 minus the old right padding: with an old padding of 5 it moves 15.
        Assert.Equal(vertical.min.x - (20 - right), CharMesh(holder).bounds.min.x, 2);

        item.TextDirection = TextDirection.Horizontal;
        // Twice the old right padding puts the padding back where it started.
        item.HorizontalPaddingWidth = 2 * right;
        // Doubling the font size must make the text more than 1.8 times as tall.
        item.FontSize *= 2;
        item.TextColor = new Color32(255, 0, 0, 255);
        item.FontAlign = Justify.Right;
        item.UpdateText();
        // The rebuild replaces the text object rather than adding a second one.
        Assert.Single(holder.GetComponentsInChildren<TextObjectInfo>());
        Bounds after = CharMesh(holder).bounds;
        Assert.True(after.size.y > before.size.y * 1.8f);
        Assert.Equal(new Color32(255, 0, 0, 255), CharMesh(holder).colors32[0]);
        // FontAlign sets the justify of every paragraph too, so both lines go to the right edge.
        Assert.All(item.ParagraphInfo, p => Assert.Equal(Justify.Right, p.paragraphExtend.justify));
        // Right-aligned lines end within 20 units of the box's right edge.
        Assert.InRange(after.max.x, Text3DSetting.TextWidth - 20, Text3DSetting.TextWidth);
        Object.DestroyImmediate(holder.gameObject);
    }

    [Fact]
    public void TextColor_ColoursTheText()
    {
        ItemText item = NewItem("Hello");
        item.TextColor = new Color32(200, 10, 10, 255);
        Transform holder = item.ParseTo(null);
        Assert.All(CharMesh(holder).colors32, c => Assert.Equal(new Color32(200, 10, 10, 255), c));
        Object.DestroyImmediate(holder.gameObject);
    }

    [Fact]
    public void UpdateText_WithAdjustToBorder_FitsTheHolderToTheText()
    {
        ItemText item = NewItem("Hi");
        Transform holder = item.ParseTo(null);
        item.TextAdaption = TextAdaption.AdaptionByWord;
        item.UpdateText(true, true);

        TextObjectInfo info = holder.GetComponentInChildren<TextObjectInfo>();
        Assert.InRange(item.Height, 1, Text3DSetting.TextHeight / 2);
        Assert.Equal(info.height, item.Height);
        Assert.Equal(item.Height, holder.GetComponents<BoxCollider>()[0].size.y);
        Object.DestroyImmediate(holder.gameObject);
    }

    // Plain text takes the item's word art. A word art character counts 2.6 deeper, whichever
    // character comes first, and rebuilding again adds nothing.
    [Theory]
    [InlineData("Hello", 3 + 2.6f)]
    [InlineData("<wordart=1><depth=1>a</depth><depth=2>b</depth></wordart>", 2 + 2.6f)]
    [InlineData("<depth=3>a</depth><wordart=1><depth=2>b</depth></wordart>", 2 + 2.6f)]
    [InlineData("<depth=5>a</depth><wordart=1><depth=2>b</depth></wordart>", 5)]
    public void UpdateText_DepthIsThatOfTheDeepestCharacterWithItsWordArt(string text, float depth)
    {
        // The item is built first, so each later ReplaceText rebuilds a live object and updates
        // Depth.
        ItemText item = NewItem("x");
        Transform holder = item.ParseTo(null);
        item.WordArtType = WordArtType.Magma;
        item.ReplaceText(CmdRichText.EncodeUserTag(text));
        // In the last case, 'a' has depth 5 and no word art, which beats 2 + 2.6 = 4.6 for 'b', so
        // Depth is 5.
        Assert.Equal(depth, item.Depth, 3);
        item.UpdateText();
        Assert.Equal(depth, item.Depth, 3);
        // The item's own RichInfo keeps the default depth; only Depth includes the word-art extra.
        Assert.Equal(Text3DSetting.Depth, item.RichInfo.depth);
        Object.DestroyImmediate(holder.gameObject);
    }

    [Fact]
    public void ReplaceText_KeepsTheItemFormatForPlainTextAndTakesTheFormatOfRichText()
    {
        ItemText item = NewItem("x");
        item.FontAlign = Justify.Center;
        item.LineSpacing = 2;
        Transform holder = item.ParseTo(null);

        item.ReplaceText("ab\nc");
        Assert.Equal("ab\nc", item.Text);
        // The text splits into paragraphs after each newline, and the newline stays with the
        // paragraph it ends.
        Assert.Equal(new[] { "ab\n", "c" }, item.ParagraphInfo.Select(p => p.text));
        // Plain text keeps the item's format, so every character shares the item's RichInfo
        // object.
        Assert.All(item.ParagraphInfo.SelectMany(p => p.charInfos), c => Assert.Same(item.RichInfo, c.richInfo));
        Assert.All(item.ParagraphInfo, p => Assert.Equal((Justify.Center, 2f), (p.paragraphExtend.justify, p.paragraphExtend.lineSpacing)));
        Assert.Equal("ab\nc", holder.GetComponentInChildren<TextObjectInfo>().text);

        item.ReplaceText(CmdRichText.EncodeUserTag("A<b>B</b>C"));
        Assert.Equal("ABC", item.Text);
        // Only 'B' is bold, and every character gets its own RichInfo rather than the item's.
        Assert.Equal(new[] { false, true, false }, item.ParagraphInfo[0].charInfos.Select(c => c.richInfo.isBold));
        Assert.DoesNotContain(item.ParagraphInfo[0].charInfos, c => c.richInfo == item.RichInfo);
        Object.DestroyImmediate(holder.gameObject);
    }

    [Fact]
    public void UpdateText_BeforeParseTo_OnlyWarns()
    {
        var logs = new List<Log.LogType>();
        Log.LogCallback previous = Log.Callback;
        // Log.Callback is static; it is swapped to capture log types and put back in finally.
        Log.Callback = (type, text) => logs.Add(type);
        try
        {
            ItemText item = NewItem("Hello");
            Assert.Equal("Hello", item.Text);
            // ParseTo was never called, so there is no model, and the single warning is the only
            // log.
            Assert.Null(item.TransModel);
            Assert.Equal(new[] { Log.LogType.LogWarning }, logs);
        }
        finally
        {
            Log.Callback = previous;
        }
    }

    [Theory]
    [InlineData(4, FontSizeEnum.八号)]
    [InlineData(10, FontSizeEnum.小五号)]
    [InlineData(12, FontSizeEnum.小四号)]
    [InlineData(20, FontSizeEnum.二十)]
    [InlineData(40, FontSizeEnum.四十)]
    [InlineData(80, FontSizeEnum.八十)]
    [InlineData(100, FontSizeEnum.九十六)]
    public void GetFontSizeByMsFont_GivesTheLargestNamedSizeNotAboveIt(int msSize, FontSizeEnum expected)
    {
        // Sizes are picked from the named list by point value: 10 falls to 小五号 and 100 to 九十六.
        Assert.Equal(expected, ItemText.GetFontSizeByMsFont(msSize));
    }

    [Fact]
    public void ReplaceSBCCase_TurnsTheFullWidthSpaceHalfWidth()
    {
        // Each U+3000 ideographic space becomes one ASCII space, and the existing ASCII space is
        // kept, giving two spaces before c.
        Assert.Equal("a b  c", ItemText.ReplaceSBCCase("a\u3000b\u3000 c"));
    }

    static ItemText ItemWithSettings()
    {
        // Every setting is moved away from its default, so the round trips below cannot pass just
        // by returning defaults.
        ItemText item = NewItem("Hello");
        item.BackColor = new Color32(1, 2, 3, 255);
        item.HasBackColor = true;
        item.TextDirection = TextDirection.Rotate90;
        item.VerticalAlign = VerticalAlign.Middle;
        item.MaxWidth = 300;
        item.TextAdaption = TextAdaption.NoAdaptionButWrapText;
        item.MinSize = new Vector2(50, 20);
        item.ColumnCount = 2;
        item.ColumnInterval = 5;
        item.BackImageData = new TextBackImageModel();
        item.BackgroundImageType = ItemTextBackImageType.Image;
        item.IsInfinityLineWidth = true;
        item.Width = 350;
        item.Height = 150;
        item.LocalPosition = new Vector3(4, 5, 6);
        return item;
    }

    [Fact]
    public void TextInfoConversions_GiveTheSameSettingsBack()
    {
        ItemText item = ItemWithSettings();
        Transform holder = item.ParseTo(null);
        TextInfo textInfo = item.GetTextInfo();
        Assert.Equal((350f, 2, new Vector3(4, 5, 6)), (textInfo.textWidth, textInfo.columnCount, textInfo.localPosition));
        // Parsing the item and parsing its itemDataText must give the same TextInfo.
        Assert.True(textInfo.Equal(TextInfo.ParseTextInfo(item)));
        Assert.True(textInfo.Equal(TextInfo.ParseTextInfo(item.itemDataText)));

        // Neither a new item nor a bare text object has a parent, so their position is zero.
        textInfo.localPosition = Vector3.zero;
        var other = new ItemText();
        // SetTextInfo followed by GetTextInfo must give back the same settings.
        other.SetTextInfo(textInfo);
        Assert.True(textInfo.Equal(other.GetTextInfo()));

        var go = new GameObject("info");
        TextObjectInfo textObjectInfo = go.AddComponent<TextObjectInfo>();
        // ConvertTextInfo writes the settings into the component, and ParseTextInfo must read back
        // an equal TextInfo.
        TextInfo.ConvertTextInfo(textInfo, textObjectInfo);
        Assert.True(textInfo.Equal(TextInfo.ParseTextInfo(textObjectInfo)));
        Object.DestroyImmediate(go);
        Object.DestroyImmediate(holder.gameObject);
    }

    [Fact]
    public void ParseTextInfo_FromTheInputComponent_IsThatOfItsTextObjectWhileEditing()
    {
        Camera previousCamera = Text3DSetting.TextCamera;
        Camera camera = new GameObject("Camera").AddComponent<Camera>();
        camera.transform.position = new Vector3(0, 0, -500);
        // The input works through Text3DSetting.TextCamera, so a camera is installed here and the
        // old one restored in finally.
        Text3DSetting.TextCamera = camera;
        FlyingText3DInput input = new GameObject("Text").AddComponent<FlyingText3DInput>();
        try
        {
            input.transform.localPosition = new Vector3(7, 0, 0);
            Engine.Step();
            foreach (char c in "Hi")
            {
                // Typing goes through ProcessEvent as key-down events carrying the character.
                input.ProcessEvent(new Event { type = EventType.KeyDown, character = c });
            }
            Engine.Step();
            Engine.Step();

            TextInfo textInfo = TextInfo.ParseTextInfo(input);
            Assert.Equal("Hi", textInfo.text);
            Assert.True(textInfo.isInputing);
            Assert.Equal(new Vector3(7, 0, 0), textInfo.localPosition);
            // Parsing the input's own textInfo must give the same settings; the only difference
            // allowed is isInputing, which is set to match.
            TextInfo expected = TextInfo.ParseTextInfo(input.textInfo);
            expected.isInputing = true;
            Assert.True(expected.Equal(textInfo));
        }
        finally
        {
            // Editing ends and a step runs before the objects are destroyed.
            input.DeactivateInputField();
            Engine.Step();
            Object.DestroyImmediate(input.gameObject);
            Object.DestroyImmediate(camera.gameObject);
            Text3DSetting.TextCamera = previousCamera;
        }
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void DefaultTextInfo_TakesItsValuesFromText3DSetting(bool asInterface)
    {
        // Nine shared settings are saved in one tuple and restored together by deconstruction in
        // finally.
        var saved = (Text3DSetting.TextWidth, Text3DSetting.TextHeight, Text3DSetting.BackColor, Text3DSetting.HasBackColor,
            Text3DSetting.VerticalAlign, Text3DSetting.TextAdaption, Text3DSetting.TextDirection, Text3DSetting.splitWord, Text3DSetting.FontSize);
        try
        {
            Text3DSetting.TextWidth = 123;
            Text3DSetting.TextHeight = 45;
            Text3DSetting.BackColor = new Color32(9, 8, 7, 255);
            Text3DSetting.HasBackColor = true;
            Text3DSetting.VerticalAlign = VerticalAlign.Lower;
            Text3DSetting.TextAdaption = TextAdaption.AdaptionByWord;
            Text3DSetting.TextDirection = TextDirection.Vertical;
            Text3DSetting.splitWord = true;
            Text3DSetting.FontSize = 33;

            // Both factory methods must read the current Text3DSetting values, not values captured
            // earlier.
            ITextInfo info = asInterface ? TextInfo.DefaultITextInfo() : TextInfo.DefaultTextInfo();
            Assert.Equal((123f, 45f, new Color32(9, 8, 7, 255), true), (info.textWidth, info.textHeight, info.backColor, info.hasBackColor));
            Assert.Equal((VerticalAlign.Lower, TextAdaption.AdaptionByWord, TextDirection.Vertical, true, 33f),
                (info.verticalAlign, info.textAdaption, info.textDirection, info.splitWord, info.richInfo.size));
            // A default TextInfo starts with empty text and no paragraphs.
            Assert.Equal("", info.text);
            Assert.Empty(info.paragraphInfo);
        }
        finally
        {
            (Text3DSetting.TextWidth, Text3DSetting.TextHeight, Text3DSetting.BackColor, Text3DSetting.HasBackColor,
                Text3DSetting.VerticalAlign, Text3DSetting.TextAdaption, Text3DSetting.TextDirection, Text3DSetting.splitWord, Text3DSetting.FontSize) = saved;
        }
    }

    [Fact]
    public void FindDeepChild_WithoutInactive_FindsNothingBelowAnInactiveObject()
    {
        var root = new GameObject("root");
        Transform a = new GameObject("a").transform, b = new GameObject("b").transform;
        a.SetParent(root.transform);
        b.SetParent(a);
        new GameObject("c").transform.SetParent(b);
        b.gameObject.SetActive(false);
        // By default the search also looks below inactive objects. With false it skips 'c', which
        // sits under the inactive 'b'.
        Assert.NotNull(Tools.FindDeepChild(root, "c"));
        Assert.Null(Tools.FindDeepChild(root, "c", false));
        Assert.Null(Tools.FindDeepChildComp<Transform>(root, "c", false));
        // An inactive object found by name is left out as well.
        Assert.Null(Tools.FindDeepChildComp<Transform>(root, "b", false));
        Object.DestroyImmediate(root);
    }
}
