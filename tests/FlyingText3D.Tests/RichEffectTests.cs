/*
 * Checks how each rich-text format reshapes the glyph meshes of a built text object: bold, italic,
 * underline and strike, shadow, superscript and subscript, outline, per-character depth, word art,
 * fillings and emoji. Each test builds with GetObject and then ReplaceText with tagged text, or
 * sets a format over the whole text through SetFormat, which rebuilds. It then reads vertices,
 * colours and materials from the meshes under TextRoot: CharRoot for glyphs, EffectRoot for bars
 * and shadows, NonCharRoot for emoji. The constructor switches the shared font setting, and
 * Dispose restores it and destroys every object Build made, so no test inherits another's
 * Text3DSetting state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PriviZo.FlyingText3D;
using UnityEngine;
using Xunit;

// Rich text drawn into the text object: tagged text goes in through FlyingText.ReplaceText, which
// keeps each character's formats.
public class RichEffectTests : IDisposable
{
    /// <summary>
    /// The font name that was set before this test, restored in Dispose.
    /// </summary>
    readonly string fontName;
    /// <summary>
    /// Every object Build makes, all destroyed in Dispose.
    /// </summary>
    readonly List<GameObject> objects = new List<GameObject>();

    public RichEffectTests()
    {
        FlyingText.Initialize();
        fontName = Text3DSetting.FontName;
        // Every test in this class lays out its glyphs in this one font.
        Text3DSetting.FontName = "DejaVu Sans";
    }

    public void Dispose()
    {
        Text3DSetting.FontName = fontName;
        objects.ForEach(UnityEngine.Object.DestroyImmediate);
    }

    GameObject Build(string markup, bool splitWord = false)
    {
        TextInfo textInfo = TextInfo.DefaultTextInfo();
        // With splitWord on, each character gets its own mesh under CharRoot, which the depth test
        // reads; otherwise the tests read the first mesh found.
        textInfo.splitWord = splitWord;
        GameObject go = FlyingText.GetObject("x", textInfo, false);
        objects.Add(go);
        FlyingText.ReplaceText(go, markup);
        return go;
    }

    // Sets a format on every character the way the input's selection does, and builds again.
    static void SetFormat(GameObject go, RichTextTagType type, string value)
    {
        TextObjectInfo info = go.GetComponent<TextObjectInfo>();
        // Offsets 0 to the text length cover every character; the rebuild then reads all formats
        // back through ParseTextInfo.
        SelectionRichEffect.SetSelectionRichEffect(info.paragraphInfo, type, value, 0, info.text.Length);
        FlyingText.GetObject(go, null, TextInfo.ParseTextInfo(info), false);
    }

    /// <summary>
    /// Takes the first mesh under the named root, which holds the whole glyph set when the text is
    /// built as one mesh.
    /// </summary>
    static Mesh Mesh(GameObject go, string root) => go.transform.Find("TextRoot/" + root).GetComponentInChildren<MeshFilter>().sharedMesh;

    static Material[] Materials(GameObject go, string root) => go.transform.Find("TextRoot/" + root).GetComponentInChildren<MeshRenderer>().sharedMaterials;

    static WordInfo Word(GameObject go, int index = 0) => go.GetComponent<TextObjectInfo>().lineInfos[0].wordInfos[index];

    // The baseline and pen position of a word in mesh coordinates.
    static Vector2 Origin(GameObject go, WordInfo w)
    {
        Vector3 addPos = go.GetComponent<TextObjectInfo>().addPos;
        return new Vector2(w.positionX + w.meshOffset.x - addPos.x, w.positionY + w.meshOffset.y - addPos.y);
    }

    static IEnumerable<int> SubMeshVertices(Mesh mesh, Material[] materials, string material)
    {
        // Gathers the distinct vertex indices of every submesh whose material name starts with the
        // given name, so instanced names with a suffix still match; submeshes under other
        // materials add nothing.
        return materials.Select((m, i) => m.name.StartsWith(material) ? mesh.GetTriangles(i) : new int[0]).SelectMany(t => t).Distinct();
    }

    [Fact]
    public void BoldAndItalic_WidenAndSlantTheGlyph()
    {
        Vector3[] plain = Mesh(Build("H"), "CharRoot").vertices;
        GameObject bold = Build("<b>H</b>");
        Vector3[] bolded = Mesh(bold, "CharRoot").vertices;
        GameObject italic = Build("<i>H</i>");
        Vector3[] slanted = Mesh(italic, "CharRoot").vertices;

        // Bold pushes the sides out along their normals, in the glyph's plane only.
        float boldEffect = bold.GetComponent<TextObjectInfo>().maxWordHeight * RichTextEffect.boldScale;
        Assert.InRange(plain.Min(v => v.x) - bolded.Min(v => v.x), boldEffect, 3 * boldEffect);
        Assert.InRange(bolded.Max(v => v.x) - plain.Max(v => v.x), boldEffect, 3 * boldEffect);
        Assert.InRange(plain.Min(v => v.y) - bolded.Min(v => v.y), boldEffect, 3 * boldEffect);
        Assert.Equal(plain.Select(v => v.z), bolded.Select(v => v.z));

        // Italic moves each vertex right by its height over the line, up to 0.28 of the font box.
        WordInfo w = Word(italic);
        float yMin = plain.Min(v => v.y);
        float lineHeight = FlyingText.GetLineHeight(w.fontFamilyName, w.size, 1, false);
        for (int i = 0; i < plain.Length; i++)
        {
            // InverseLerp gives 0 at the glyph's lowest point and 1 one line height above it,
            // clamped outside that span; a vertex half a line up moves right by 0.5 ×
            // rectFont.height × italicScale.
            float shift = Mathf.InverseLerp(yMin, yMin + lineHeight, plain[i].y) * w.rectFont.height * RichTextEffect.italicScale;
            Assert.Equal(plain[i].x + shift, slanted[i].x, 3);
            Assert.Equal(plain[i].y, slanted[i].y);
        }
        // The new right edge equals the plain right edge plus the shift at the glyph's top, so the
        // top-right corner leads after slanting.
        Assert.Equal(plain.Max(v => v.x) + (plain.Max(v => v.y) - yMin) / lineHeight * w.rectFont.height * RichTextEffect.italicScale, slanted.Max(v => v.x), 3);
    }

    [Fact]
    public void UnderlineAndStrike_DrawTheirBarsUnderAndThroughTheGlyphInTheLineColour()
    {
        foreach (bool isUnderline in new[] { true, false })
        {
            // Green text makes the bar's vertex colour checkable against a known value.
            GameObject go = Build(isUnderline ? "<color=#00FF00><u>H</u></color>" : "<color=#00FF00><s>H</s></color>");
            Vector3[] glyph = Mesh(go, "CharRoot").vertices;
            Mesh bar = Mesh(go, "EffectRoot");
            Vector3[] v = bar.vertices;
            WordInfo w = Word(go);
            Vector2 origin = Origin(go, w);

            // The bar is 0.06 of the line high: two of that under the baseline for the underline,
            // around the middle of the font's line box for the strike.
            float thickness = w.wordLineHeight * 0.06f;
            // The underline's top sits 2 × thickness below the baseline: with a line height of
            // 100, thickness is 6 and the bar spans 12 to 18 below. The strike's top is 0.53 of
            // the line height above the baseline, offset by rectFont.yMin.
            float top = isUnderline ? origin.y - 2 * thickness : origin.y + w.wordLineHeight * 0.53f + w.rectFont.yMin;
            Assert.Equal(top, v.Max(p => p.y), 3);
            Assert.Equal(top - thickness, v.Min(p => p.y), 3);
            // Across, the bar runs from the pen position over the word's width plus padding; in
            // depth it spans the glyph's full z range.
            Assert.Equal(origin.x, v.Min(p => p.x), 3);
            Assert.Equal(origin.x + w.width + w.padding, v.Max(p => p.x), 3);
            Assert.Equal(glyph.Min(p => p.z), v.Min(p => p.z), 3);
            Assert.Equal(glyph.Max(p => p.z), v.Max(p => p.z), 3);
            if (isUnderline)
            {
                // The whole underline lies below the glyph, while the strike's bottom falls inside
                // the glyph's height.
                Assert.True(top < glyph.Min(p => p.y));
            }
            else
            {
                Assert.InRange(top - thickness, glyph.Min(p => p.y), glyph.Max(p => p.y));
            }

            // Its front and back, four corners each, are in the line colour.
            var faces = SubMeshVertices(bar, Materials(go, "EffectRoot"), StringDefine.TEXT_3D_MAINT).ToList();
            // Eight indices means only the bar's two quads, front and back, use the main material.
            Assert.Equal(8, faces.Count);
            Assert.All(faces, i => Assert.Equal(new Color32(0, 255, 0, 255), bar.colors32[i]));
        }
    }

    [Fact]
    public void UnderStrikeLineOnAMesh_StandsOutOfBothFacesOfTheGlyph()
    {
        var line = new FlyingText.UnderStrikelineWordInfo { mesh = new Mesh(), depth = 3, width = 10, wordInfo = Word(Build("H")) };
        // With depth 3 and a middle z anchor the bar reaches ±1.65, half the depth plus 0.15 on
        // each side, so it pokes out of both faces.
        RichTextEffect.UnderStrikeLine(line, true, new Color32(0, 255, 0, 255), TextDirection.Horizontal, ZAnchor.Middle);
        Assert.Equal(-1.65f, line.mesh.vertices.Min(v => v.z), 3);
        Assert.Equal(1.65f, line.mesh.vertices.Max(v => v.z), 3);
    }

    [Fact]
    public void Shadow_IsACopyOfTheGlyphMovedAsideAndBackByShadowZOffset()
    {
        float zOffset = Text3DSetting.ShadowZOffset;
        // ShadowZOffset is shared, so it is set for this test only and restored in finally even
        // when an assertion fails.
        Text3DSetting.ShadowZOffset = 2.5f;
        try
        {
            GameObject go = Build("<shadow>H</shadow>");
            Vector3[] glyph = Mesh(go, "CharRoot").vertices;
            Mesh shadow = Mesh(go, "EffectRoot");
            // The side shift is 0.055 of the word width, so a width of 20 moves the copy 1.1 right
            // and 1.1 down. Vertices match in order, and every shadow colour is black at alpha
            // 144.
            float offset = Word(go).width * 0.055f;
            Assert.Equal(glyph.Select(v => v + new Vector3(offset, -offset, 2.5f)), shadow.vertices);
            Assert.All(shadow.colors32, c => Assert.Equal(new Color32(0, 0, 0, 144), c));
        }
        finally
        {
            Text3DSetting.ShadowZOffset = zOffset;
        }
    }

    [Fact]
    public void SupAndSub_ShrinkTheGlyphAndRaiseOrLowerIt()
    {
        GameObject plain = Build("H");
        Vector3[] normal = Mesh(plain, "CharRoot").vertices;
        Vector2 origin = Origin(plain, Word(plain));
        // Both marks scale the glyph about the pen origin and then shift it by a fraction of the
        // line height; the word's own origin stays where the plain word's was.
        foreach (var (markup, percent) in new[] { ("<sup>H</sup>", RichTextEffect.supOffsetPercent), ("<sub>H</sub>", RichTextEffect.subOffsetPercent) })
        {
            GameObject go = Build(markup);
            Vector3[] moved = Mesh(go, "CharRoot").vertices;
            WordInfo w = Word(go);
            Assert.Equal(origin, Origin(go, w));
            for (int i = 0; i < normal.Length; i++)
            {
                // A vertex 40 right of the origin ends 40 × subSupScale right of it, and its
                // height gets the scaled offset plus wordLineHeight × the mark's percent.
                Assert.Equal(origin.x + (normal[i].x - origin.x) * RichTextEffect.subSupScale, moved[i].x, 3);
                Assert.Equal(origin.y + (normal[i].y - origin.y) * RichTextEffect.subSupScale + w.wordLineHeight * percent, moved[i].y, 3);
            }
        }
    }

    [Fact]
    public void Outline_AddsAShellOfTheOutlineWidthInTheOutlineColour()
    {
        Vector3[] plain = Mesh(Build("H"), "CharRoot").vertices;
        // Green text, blue outline, and an outline width of 0.05 em that scales with the word's
        // size.
        GameObject go = Build("<color=#00FF00><outline-color=#0000FF><outline-width=0.05>H</outline-width></outline-color></color>");
        Mesh mesh = Mesh(go, "CharRoot");
        Material[] materials = Materials(go, "CharRoot");
        // Submesh order is main material then edge material; Replace drops the "(Clone)" suffix of
        // instanced materials.
        Assert.Equal(new[] { StringDefine.TEXT_3D_MAINT, StringDefine.EDGE_MAT }, materials.Select(m => m.name.Replace("(Clone)", "")));

        // The shell stands out of the glyph by the width, in em, on every side.
        float width = 0.05f * Word(go).size;
        Assert.Equal(plain.Min(v => v.x) - width, mesh.vertices.Min(v => v.x), 3);
        Assert.Equal(plain.Max(v => v.x) + width, mesh.vertices.Max(v => v.x), 3);
        Assert.Equal(plain.Max(v => v.y) + width, mesh.vertices.Max(v => v.y), 3);
        // Edge vertices take the outline colour, while main vertices keep the text colour.
        Assert.All(SubMeshVertices(mesh, materials, StringDefine.EDGE_MAT), i => Assert.Equal(new Color32(0, 0, 255, 255), mesh.colors32[i]));
        Assert.All(SubMeshVertices(mesh, materials, StringDefine.TEXT_3D_MAINT), i => Assert.Equal(new Color32(0, 255, 0, 255), mesh.colors32[i]));
    }

    [Fact]
    public void Depth_IsPerCharacterAndNeverBelowZero()
    {
        // Each H gets its own mesh, whose thickness is max z minus min z: the default Depth, the
        // tag's 7, and 0 for -2.
        GameObject go = Build("H<depth=7>H</depth><depth=-2>H</depth>", true);
        MeshFilter[] glyphs = go.transform.Find("TextRoot/CharRoot").GetComponentsInChildren<MeshFilter>();
        Assert.Equal(new[] { Text3DSetting.Depth, 7f, 0f }, glyphs.Select(f => f.sharedMesh.vertices.Max(v => v.z) - f.sharedMesh.vertices.Min(v => v.z)));
    }

    /// <summary>
    /// Each case lists the materials in submesh order and the glyph sections each submesh holds;
    /// "back walls" means back faces and side walls share one submesh.
    /// </summary>
    [Theory]
    [InlineData(WordArtType.Magma, new[] { StringDefine.EDGE_MAT, StringDefine.ART_MAGMA_MAT }, new[] { "back walls", "front" })]
    [InlineData(WordArtType.Neon, new[] { StringDefine.ART2_NEON_EDGE_MAT, StringDefine.ART2_NEON_MAIN_MAT, StringDefine.EDGE_MAT }, new[] { "back", "front", "walls" })]
    [InlineData(WordArtType.Filling, new[] { StringDefine.EDGE_MAT, StringDefine.TEXT_3D_MAINT }, new[] { "back walls", "front" })]
    public void WordArt_PutsEachSectionOfTheGlyphUnderItsMaterial(WordArtType type, string[] materials, string[] sections)
    {
        GameObject go = Build("H");
        // Word art takes both a type and a glyph type, and each SetFormat call rebuilds the
        // object.
        SetFormat(go, RichTextTagType.WordArtType, ((int)type).ToString());
        SetFormat(go, RichTextTagType.WordArtGlyphType, ((int)WordArtGlyphType.Type1).ToString());
        Mesh mesh = Mesh(go, "CharRoot");
        Assert.Equal(materials, Materials(go, "CharRoot").Select(m => m.name.Replace("(Clone)", "")));

        // The glyph's triangles: back faces, then front faces, then side walls.
        SharpFontMeshInfo glyph = Word(go).glyphData;
        // Section sizes come from the glyph's triangle offsets: back up to
        // wordArtTriangleStartIndex, front up to edgeTriangleStartIndex, walls up to
        // triangleCount.
        var count = new Dictionary<string, int>
        {
            { "back", glyph.wordArtTriangleStartIndex },
            { "front", glyph.edgeTriangleStartIndex - glyph.wordArtTriangleStartIndex },
            { "walls", glyph.triangleCount - glyph.edgeTriangleStartIndex },
        };
        // Each submesh's index count must equal the sum of its sections; for Magma the first
        // submesh holds back plus walls.
        Assert.Equal(sections.Select(s => s.Split(' ').Sum(part => count[part])), Enumerable.Range(0, mesh.subMeshCount).Select(i => mesh.GetTriangles(i).Length));
        // The word-art material draws the front, the face nearest the viewer.
        float front = mesh.vertices.Min(v => v.z);
        Assert.All(mesh.GetTriangles(Array.IndexOf(sections, "front")), i => Assert.Equal(front, mesh.vertices[i].z));
        // All vertex colours are white, so the look comes from the materials alone.
        Assert.All(mesh.colors32, c => Assert.Equal(new Color32(255, 255, 255, 255), c));
    }

    [Fact]
    public void Fillings_ColourGradientAndTexture_ReachTheVerticesAndTheMaterials()
    {
        // A colour filling is the vertex colour of a plain material.
        GameObject go = Build("<color=#00FF00>H</color>");
        Assert.All(Mesh(go, "CharRoot").colors32, c => Assert.Equal(new Color32(0, 255, 0, 255), c));
        // A colour filling leaves the material without a main texture.
        Assert.Null(Materials(go, "CharRoot")[0].GetTexture("_MainTex"));

        // A gradient filling is a texture drawn from its stops, on white vertices.
        var gradient = new GradientColor();
        gradient.aperture.Add(new GradientColor.Stop(new Color32(255, 0, 0, 255), 0));
        gradient.aperture.Add(new GradientColor.Stop(new Color32(0, 0, 255, 255), 1));
        // The fill type is set first and the gradient second, as JSON; each call rebuilds.
        SetFormat(go, RichTextTagType.FillType, ((int)FillingType.GradientColor).ToString());
        SetFormat(go, RichTextTagType.GradientColor, JsonUtility.ToJson(gradient));
        Assert.All(Mesh(go, "CharRoot").colors32, c => Assert.Equal(new Color32(255, 255, 255, 255), c));
        Texture2D texture = (Texture2D)Materials(go, "CharRoot")[0].GetTexture("_MainTex");
        // Along row 16 the texture runs from the first stop at the left to the last at the right:
        // red at x 0, blue at x 31.
        Assert.True(texture.GetPixel(0, 16).r > 0.9f && texture.GetPixel(31, 16).b > 0.9f);

        // A texture filling loads its image (on this platform in a coroutine) into one material
        // per line.
        string path = Path.Combine(Path.GetTempPath(), "RichEffectTests.png");
        // The image file lives only for this test: the finally block deletes it even when an
        // assertion fails.
        File.WriteAllBytes(path, new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 13, 0x49, 0x48, 0x44, 0x52, 0, 0, 0, 8, 0, 0, 0, 4, 8, 2, 0, 0, 0 });
        try
        {
            // Two lines of text, so two materials are expected, both carrying the image.
            go = Build("H\nH");
            SetFormat(go, RichTextTagType.FillType, ((int)FillingType.Texture).ToString());
            SetFormat(go, RichTextTagType.Texture, JsonUtility.ToJson(new FillingTexture { path = path }));
            // Engine.Step runs before the materials are read, so the coroutine load has run.
            Engine.Step();
            Material[] materials = Materials(go, "CharRoot");
            Assert.Equal(2, materials.Length);
            // Each material's main texture must have the loaded image's size, 8 by 4.
            Assert.All(materials, m => Assert.Equal((8, 4), (m.GetTexture("_MainTex").width, m.GetTexture("_MainTex").height)));
            Assert.All(Mesh(go, "CharRoot").colors32, c => Assert.Equal(new Color32(255, 255, 255, 255), c));
        }
        finally
        {
            File.Delete(path);
        }
    }

    [Fact]
    public void Emoji_IsOneCharacterDrawnAsAQuadOfItsAtlasRect()
    {
        // Each surrogate pair becomes one word of type Emoji that keeps the pair in extendStr.
        GameObject go = Build("a\U0001F600b\U0001F680");
        List<WordInfo> words = go.GetComponent<TextObjectInfo>().lineInfos[0].wordInfos;
        Assert.Equal(new[] { CharType.Char, CharType.Emoji, CharType.Char, CharType.Emoji }, words.Select(w => w.charType));
        Assert.Equal("\U0001F600", words[1].extendStr);

        // Measured by its rect on the atlas; an emoji the table lacks takes no room.
        Assert.True(EmojiProxy.TryGetEmojiData("\U0001F600", out Rect uv));
        Texture2D atlas = ObjectPool<Texture2D>.Get(StringDefine.TEXTURE_EMOJI);
        // The size is the rect's uv fraction times the atlas size: a 0.05 × 0.05 rect on a
        // 1024-pixel atlas gives 51.2 square.
        Vector2 size = new Vector2(uv.width * atlas.width, uv.height * atlas.height);
        Assert.Equal(size.x, words[1].width, 5);
        Assert.Equal(size.y, words[1].height, 5);
        Assert.Equal(0, words[3].width);

        // Only the known emoji is drawn: a quad of its size at its place, textured with its rect.
        Transform drawn = go.transform.Find("TextRoot/NonCharRoot");
        Assert.Equal(1, drawn.childCount);
        Vector3[] quad = drawn.GetChild(0).GetComponent<MeshFilter>().sharedMesh.vertices;
        Vector2 origin = Origin(go, words[1]);
        Assert.Equal(origin.x, quad.Min(v => v.x), 4);
        Assert.Equal(origin.x + size.x, quad.Max(v => v.x), 4);
        // The quad starts at the baseline plus rectFont.yMin and rises by the emoji's atlas
        // height.
        Assert.Equal(origin.y + words[1].rectFont.yMin, quad.Min(v => v.y), 4);
        Assert.Equal(origin.y + words[1].rectFont.yMin + size.y, quad.Max(v => v.y), 4);
        Material material = drawn.GetChild(0).GetComponent<MeshRenderer>().sharedMaterial;
        // The material shares the pooled atlas itself, and its scale and offset pick out the
        // emoji's rect.
        Assert.Same(atlas, material.GetTexture("_MainTex"));
        Assert.Equal(new Vector2(uv.width, uv.height), material.GetTextureScale("_MainTex"));
        Assert.Equal(new Vector2(uv.x, uv.y), material.GetTextureOffset("_MainTex"));
    }

    [Fact]
    public void Emoji_MovesWithTheTextWhenItIsLaidOutAgain()
    {
        // The quad's left edge and the word's position are taken before the relayout, as the two
        // reference points.
        GameObject go = Build("a\U0001F600");
        MeshFilter quad = go.transform.Find("TextRoot/NonCharRoot").GetChild(0).GetComponent<MeshFilter>();
        float left = quad.sharedMesh.vertices.Min(v => v.x);
        float wordLeft = Word(go, 1).positionX;

        // Laid out again right-justified, the emoji's quad goes along with its word.
        TextInfo right = TextInfo.ParseTextInfo(go.GetComponent<TextObjectInfo>());
        right.paragraphInfo.ForEach(p => p.paragraphExtend.justify = Justify.Right);
        FlyingText.GetObject(go, null, right, true);
        // A move of over 300 shows the relayout really changed the position, and the quad must
        // move by exactly the word's shift.
        Assert.True(Word(go, 1).positionX - wordLeft > 300);
        Assert.Equal(Word(go, 1).positionX - wordLeft, quad.sharedMesh.vertices.Min(v => v.x) - left, 3);
    }
}
