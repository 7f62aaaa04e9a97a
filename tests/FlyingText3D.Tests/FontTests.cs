/*
 * LoadFont.Load scans the streaming-assets font folder plus any font byte arrays passed to it. It
 * returns a dictionary keyed by family name, in sorted order, and also updates the shared default
 * font name and the font history list. The glyph tests take a loaded SharpFontInfo, ask it for a
 * character's base data or full mesh, and check the metrics and the front-face triangles against
 * the glyph's bounding box. HistoryFont.histroyFonts and Text3DSetting.FontName are static and
 * shared between tests, so each test either sets them first or saves and restores them.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PriviZo.FlyingText3D;
using UnityEngine;
using Xunit;

public class FontTests
{
    /// <summary>
    /// Load scans this folder on every call, so files the tests drop here are deleted in finally
    /// blocks; otherwise every later Load would see them.
    /// </summary>
    static readonly string FontFolder = Path.Combine(Application.streamingAssetsPath, "FreetypeFont");

    [Fact]
    public void Load_OpensTheBundledFontsSortsThemAndPicksTheDefault()
    {
        // A file FreeType can't open is skipped; history entries follow their fonts.
        string broken = Path.Combine(FontFolder, "Broken.ttf");
        // Text with a .ttf name gives FreeType a file it cannot open, and Load has to skip it
        // rather than fail.
        File.WriteAllText(broken, "not a font");
        // History entries are indices into the loaded list. Only three fonts load, so entry 7
        // points at nothing, and the final assertion expects it to be gone.
        HistoryFont.histroyFonts = new List<int> { 0, 7 };
        Dictionary<string, SharpFontInfo> fonts;
        try
        {
            // These bytes load as a font with no file behind them, which is why DejaVu Sans Mono
            // has an empty path below.
            fonts = LoadFont.Load(new List<byte[]> { File.ReadAllBytes("/usr/share/fonts/truetype/dejavu/DejaVuSansMono.ttf") });
        }
        finally
        {
            // Deleting in finally removes the broken file even when Load throws.
            File.Delete(broken);
        }

        // The keys come back in name order, and indexInList numbers the fonts 0, 1, 2 in that same
        // order.
        Assert.Equal(new[] { "DejaVu Sans", "DejaVu Sans Mono", "Droid Sans Fallback" }, fonts.Keys);
        Assert.Equal(new[] { 0, 1, 2 }, fonts.Values.Select(f => f.indexInList));
        Assert.Equal("DejaVu Sans", fonts["DejaVu Sans"].allFullName[1033]);
        // A font loaded from the folder keeps the path of its file.
        Assert.EndsWith("DejaVuSans.ttf", fonts["DejaVu Sans"].path);
        Assert.Equal("", fonts["DejaVu Sans Mono"].path);
        // None of DefaultFontNameOrder is here, so the first font loaded from the folder is the
        // default, and the history's first entry (the first font loaded) points at it.
        Assert.Contains(Text3DSetting.FontName, new[] { "DejaVu Sans", "Droid Sans Fallback" });
        Assert.Equal(new[] { fonts[Text3DSetting.FontName].indexInList }, HistoryFont.histroyFonts);
    }

    [Fact]
    public void Load_OpensAFontWhosePathIsNotAscii()
    {
        string font = Path.Combine(FontFolder, "字体.ttf");
        // Load can reset the default font name, so the name is saved here and put back in finally.
        string fontName = Text3DSetting.FontName;
        // The copy gets a non-ASCII file name, and Load has to open it by that path.
        File.Copy("/usr/share/fonts/truetype/dejavu/DejaVuSerif.ttf", font);
        try
        {
            Assert.Contains("DejaVu Serif", LoadFont.Load().Keys);
        }
        finally
        {
            File.Delete(font);
            Text3DSetting.FontName = fontName;
        }
    }

    [Fact]
    public void SortFontByName_ListsChineseNamesFirstInPinyinOrder()
    {
        string[] names = { "宋体", "Arial", "黑体", "楷体" };
        // The shared history list is swapped for an empty one during the sort, so whatever
        // SortFontByName does to it stays out of other tests.
        List<int> history = HistoryFont.histroyFonts;
        HistoryFont.histroyFonts = new List<int>();
        try
        {
            // The dictionary supplies each name's info, and the SortByChinese list decides the
            // order of the keys in the result.
            var fonts = LoadFont.SortFontByName(names.ToDictionary(n => n, n => new SharpFontInfo()), names.Select(n => new SortByChinese { Name = n }).ToList());
            // In pinyin, 黑 (hei) comes before 楷 (kai), which comes before 宋 (song), and the Latin
            // name comes after all of them.
            Assert.Equal(new[] { "黑体", "楷体", "宋体", "Arial" }, fonts.Keys);
            // A name compares equal to itself, as sorting expects.
            Assert.Equal(0, new SortByChinese { Name = "宋体" }.CompareTo(new SortByChinese { Name = "宋体" }));
        }
        finally
        {
            HistoryFont.histroyFonts = history;
        }
    }

    /// <summary>
    /// Each call runs a full Load, so every lookup rescans the folder.
    /// </summary>
    static SharpFontInfo Font(string name) => LoadFont.Load()[name];

    [Fact]
    public void SharpFontInfo_KnowsItsCharactersAndTheirMetricsInFontUnits()
    {
        SharpFontInfo dejaVu = Font("DejaVu Sans");
        SharpFontInfo droid = Font("Droid Sans Fallback");
        Assert.Equal(2048, dejaVu.unitsPerEM);
        Assert.True(dejaVu.HasCharacter('A'));
        Assert.False(dejaVu.HasCharacter('中'));
        Assert.True(droid.HasCharacter('中'));
        Assert.True(droid.HasCharacter('\t'));
        // SetGlyphBaseData returns false for a character the font lacks.
        Assert.False(droid.SetGlyphBaseData('A'));

        Assert.True(dejaVu.SetGlyphBaseData('A'));
        // The meshInfo holds advance and bearings in font units, but its bounds in em.
        SharpFontMeshInfo a = dejaVu.glyphs['A'].meshInfo;
        // The font's advance is 1401 units; FreeType gives it at 1024 pixels per em, in whole
        // pixels of 2 units each.
        Assert.InRange(a.advanceX, 1400, 1402);
        // Dividing by unitsPerEM (2048) turns the bearing from font units into em, which gives
        // xMin.
        Assert.Equal(a.horiBearingX / 2048, a.xMin);
        Assert.Equal((a.horiBearingY - a.height) / 2048, a.yMin);
        // Only the base data was set, so no mesh vertices exist yet.
        Assert.Null(a.vertices);
    }

    // Front-face triangles of a glyph mesh, in em.
    static List<Vector3[]> FrontFaces(SharpFontMeshInfo glyph)
    {
        var faces = new List<Vector3[]>();
        // A negative word-art start means there is no word-art section, so the scan begins at 0.
        // In every case it stops where the edge triangles begin.
        int start = glyph.wordArtTriangleStartIndex < 0 ? 0 : glyph.wordArtTriangleStartIndex;
        for (int t = start; t < glyph.edgeTriangleStartIndex; t += 3)
        {
            int[] i = { glyph.triangles[t], glyph.triangles[t + 1], glyph.triangles[t + 2] };
            // A triangle whose vertices all lie before backVerticeStartIndex uses only front
            // vertices. Back-face triangles fail this test and are dropped.
            if (i.All(k => k < glyph.backVerticeStartIndex))
            {
                faces.Add(i.Select(k => glyph.baseVertices[k]).ToArray());
            }
        }
        return faces;
    }

    static bool Covers(List<Vector3[]> faces, float x, float y)
    {
        // Side is the z of the cross product (b − a) × (p − a). For the clockwise triangles the
        // mesh uses, a point inside gives a value ≤ 0 on all three edges, and a point on an edge
        // counts as covered.
        float Side(Vector3 a, Vector3 b) => (b.x - a.x) * (y - a.y) - (b.y - a.y) * (x - a.x);
        return faces.Any(f => Side(f[0], f[1]) <= 0 && Side(f[1], f[2]) <= 0 && Side(f[2], f[0]) <= 0);
    }

    [Theory]
    [InlineData("DejaVu Sans", 'O')]
    [InlineData("DejaVu Sans", 'A')]
    [InlineData("Droid Sans Fallback", '中')]
    public void SetGlyphMeshData_GivesAFrontFaceThatFillsTheGlyph(string fontName, char character)
    {
        SharpFontInfo font = Font(fontName);
        // Builds the full mesh with edge walls and no word art.
        Assert.True(font.SetGlyphMeshData(character, 8, true, 0, WordArtGlyphType.None));
        SharpFontMeshInfo glyph = font.glyphs[character].meshInfo;
        // The first backVerticeStartIndex base vertices are the front face; their extent must
        // match the glyph bounds to two decimals.
        Vector3[] front = glyph.baseVertices.Take(glyph.backVerticeStartIndex).ToArray();
        Assert.Equal(glyph.xMin, front.Min(v => v.x), 2);
        Assert.Equal(glyph.xMax, front.Max(v => v.x), 2);
        Assert.Equal(glyph.yMin, front.Min(v => v.y), 2);
        Assert.Equal(glyph.yMax, front.Max(v => v.y), 2);
        // An edge was requested, so the edge section must hold at least one vertex.
        Assert.True(glyph.edgeVerticeStartIndex < glyph.verticeCount);

        var faces = FrontFaces(glyph);
        // Each term is the negated signed area of a clockwise triangle, so the sum is the filled
        // area in em².
        float area = faces.Sum(f => -((f[1].x - f[0].x) * (f[2].y - f[0].y) - (f[2].x - f[0].x) * (f[1].y - f[0].y)) / 2);
        float box = (glyph.xMax - glyph.xMin) * (glyph.yMax - glyph.yMin);
        // At least 15% rules out an empty or sliver mesh. At most 90% rules out a mesh that fills
        // the whole box, holes included.
        Assert.InRange(area, 0.15f * box, 0.9f * box);
        float midX = (glyph.xMin + glyph.xMax) / 2, midY = (glyph.yMin + glyph.yMax) / 2;
        if (character == 'O')
        {
            // The counter of the O is open, its ring is filled.
            Assert.False(Covers(faces, midX, midY));
            // A point 0.02 em inside the left edge, at mid height, lies on the ring of the O.
            Assert.True(Covers(faces, glyph.xMin + 0.02f, midY));
        }
        if (character == '中')
        {
            Assert.True(Covers(faces, midX, midY));
        }
    }
}
