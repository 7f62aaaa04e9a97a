/*
 * These tests drive triangulation and extrusion with hand-made square contours.
 * Triangulation.Triangulate turns a Polygon into a Mesh whose Edges list holds vertex indices,
 * three per triangle. WordArtEffect.GetMeshInfo extrudes that into front, back, edge and optional
 * word-art sections, and SharpFontGlyph.SetMeshInfo stores the result as a SharpFontMeshInfo. Its
 * ScaleVertices and SetDepth then place the vertices in space. Areas are checked by summing signed
 * triangle areas, which are negative for the clockwise triangles the triangulator emits.
 */
using System.Collections.Generic;
using System.Linq;
using PriviZo.FlyingText3D;
using PriviZo.FlyingText3D.Triangulation;
using UnityEngine;
using Xunit;
using Mesh = PriviZo.FlyingText3D.Triangulation.Mesh;

public class GeometryTests
{
    // A square contour as FreeType gives it (TrueType winding: outer clockwise, holes
    // counter-clockwise), ending with a repeat of its first point.
    static Contour Square(float x, float y, float size, bool hole = false)
    {
        // The points go up, right, then down, which is clockwise with y pointing up. Reversing
        // them makes a hole counter-clockwise.
        var points = new List<Vertex> { new Vertex(x, y), new Vertex(x, y + size), new Vertex(x + size, y + size), new Vertex(x + size, y) };
        if (hole) points.Reverse();
        // With the closing repeat each square has five points, so two squares give ten vertices,
        // indices 0 to 9.
        points.Add(points[0]);
        return new Contour(points.ToArray());
    }

    static float SignedArea(Vector3 a, Vector3 b, Vector3 c)
    {
        // Half the cross product of (b − a) and (c − a): positive for counter-clockwise, negative
        // for clockwise.
        return ((b.x - a.x) * (c.y - a.y) - (c.x - a.x) * (b.y - a.y)) * 0.5f;
    }

    /// <summary>
    /// Vertex coordinates are doubles; they become floats with z = 0.
    /// </summary>
    static List<Vector3> V3(Mesh mesh) => mesh.Vertices.Select(v => new Vector3((float)v.x, (float)v.y, 0)).ToList();

    [Fact]
    public void Triangulate_SquareWithHole_CoversExactlyTheFilledArea()
    {
        var polygon = new Polygon(Square(0, 0, 10), Square(3, 3, 4, hole: true));
        Mesh mesh = Triangulation.Triangulate(polygon);
        var v = V3(mesh);

        // Triangulate keeps every contour point as a mesh vertex, in contour order, closing
        // repeats included.
        Assert.Equal(polygon.Contours.SelectMany(c => c.path), mesh.Vertices);
        Assert.Equal(0, mesh.Edges.Count % 3);
        Assert.All(mesh.Edges, i => Assert.InRange(i, 0, 9));
        float area = 0;
        for (int t = 0; t < mesh.Edges.Count; t += 3)
        {
            Vector3 a = v[mesh.Edges[t]], b = v[mesh.Edges[t + 1]], c = v[mesh.Edges[t + 2]];
            float signed = SignedArea(a, b, c);
            Assert.True(signed < 0, "triangles are clockwise");
            // Each signed area is negative, so subtracting it adds the triangle's true area.
            area -= signed;
            Vector3 centre = (a + b + c) / 3;
            // A triangle lying in the hole would have its centroid strictly inside (3, 7) × (3,
            // 7).
            Assert.False(centre.x > 3 && centre.x < 7 && centre.y > 3 && centre.y < 7, "no triangle in the hole");
        }
        // 10 × 10 outer square minus the 4 × 4 hole gives 84.
        Assert.Equal(100 - 16, area, 3);
    }

    [Fact]
    public void Triangulate_SeparateOuterContours_AreEachFilled()
    {
        Mesh mesh = Triangulation.Triangulate(new Polygon(Square(0, 0, 2), Square(5, 0, 3)));
        var v = V3(mesh);
        float area = 0;
        for (int t = 0; t < mesh.Edges.Count; t += 3)
        {
            area -= SignedArea(v[mesh.Edges[t]], v[mesh.Edges[t + 1]], v[mesh.Edges[t + 2]]);
        }
        // The two squares fill 2 × 2 + 3 × 3 = 13.
        Assert.Equal(4 + 9, area, 3);
        // A two-point contour encloses no area and gives no triangles.
        Assert.Empty(Triangulation.Triangulate(new Polygon(new Contour(new Vertex(0, 0), new Vertex(1, 1)))).Edges);
    }

    // The glyph as SharpFontInfo builds it: triangulated, extruded by GetMeshInfo, kept by
    // SharpFontGlyph.
    static SharpFontMeshInfo Glyph(WordArtGlyphType type, bool haveEdge, float outlineWidth)
    {
        var polygon = new Polygon(Square(0, 0, 1), Square(0.25f, 0.25f, 0.5f, hole: true));
        Mesh mesh = Triangulation.Triangulate(polygon);
        // 2 and {4, 9} match the two contours and the index of each one's closing point, as in the
        // quad test below, which passes 1 and {4}.
        WordMesh wordMesh = WordArtEffect.GetMeshInfo(type, haveEdge, outlineWidth, 2, new[] { 4, 9 }, mesh, V3(mesh).ToArray());
        var glyph = new SharpFontGlyph();
        glyph.SetMeshInfo(4, wordMesh, haveEdge, outlineWidth, type);
        return glyph.meshInfo;
    }

    [Fact]
    public void GlyphMesh_SetDepthAndScale_PutFrontBackAndWallsInPlace()
    {
        SharpFontMeshInfo info = Glyph(WordArtGlyphType.None, true, 0);
        Assert.Equal(0, info.fronVerticeStartIndex);
        // The ten front vertices come first, then the ten back vertices, then the edge walls from
        // index 20.
        Assert.Equal(10, info.backVerticeStartIndex);
        Assert.Equal(20, info.edgeVerticeStartIndex);
        // One block of 6 per segment: 4 for the square, 4 for the hole.
        Assert.Equal(20 + 8 * 6, info.verticeCount);
        Assert.True(info.wordArtTriangleStartIndex < 0);
        Assert.All(info.triangles, i => Assert.InRange(i, 0, info.verticeCount - 1));
        Assert.True(info.edgeTriangleStartIndex < info.triangles.Length);

        info.ScaleVertices(36);
        info.SetDepth(4);
        for (int i = 0; i < info.verticeCount; i++)
        {
            // With depth 4, front vertices sit at z = −2 and back vertices at +2. In each
            // six-vertex wall block, offsets 0, 2 and 5 lie on the front and 1, 3 and 4 on the
            // back.
            float expected = i < 10 ? -2 : i < 20 ? 2 : (i - 20) % 6 is 0 or 2 or 5 ? -2 : 2;
            Assert.Equal(expected, info.vertices[i].z);
            // ScaleVertices multiplies x and y by the factor and leaves baseVertices as they were.
            Assert.Equal(info.baseVertices[i].x * 36, info.vertices[i].x);
            Assert.Equal(info.baseVertices[i].y * 36, info.vertices[i].y);
        }
        // The unit square's right edge at x = 1 scales to 36.
        Assert.Equal(36f, info.vertices.Max(v => v.x));
    }

    [Fact]
    public void GlyphMesh_WordArtAndOutline_AddTheirSectionsAndTheShellOutside()
    {
        SharpFontMeshInfo plain = Glyph(WordArtGlyphType.None, false, 0);
        // Without edges the edge section is empty: both start indices equal the totals.
        Assert.Equal(plain.verticeCount, plain.edgeVerticeStartIndex);
        Assert.Equal(plain.triangles.Length, plain.edgeTriangleStartIndex);

        SharpFontMeshInfo art = Glyph(WordArtGlyphType.Type1, true, 0.1f);
        // Half the plain mesh's triangle indices make one block of faces. In the word-art mesh,
        // the word-art section starts after one such block and the edges after two.
        int faces = plain.triangles.Length / 2;
        Assert.Equal(faces, art.wordArtTriangleStartIndex);
        Assert.Equal(2 * faces, art.edgeTriangleStartIndex);
        // With word art and an outline, each of the eight segments takes 18 vertices instead of 6.
        Assert.Equal(20 + 8 * 18, art.verticeCount);

        // The shell of the outer square reaches outlineWidth beyond it; that of the hole into it.
        Vector3[] shell = art.baseVertices.Skip(art.edgeVerticeStartIndex).ToArray();
        // An outline width of 0.1 pushes the outer square's shell out to x = −0.1 and y = 1.1.
        Assert.Equal(-0.1f, shell.Min(v => v.x), 4);
        Assert.Equal(1.1f, shell.Max(v => v.y), 4);
        // The hole spans 0.25 to 0.75, and its shell grows inward, so some shell vertex lies in
        // (0.3, 0.7)².
        Assert.Contains(shell, v => v.x > 0.3f && v.x < 0.7f && v.y > 0.3f && v.y < 0.7f);
        art.SetDepth(4);
        // The word-art vertices also stay within ±depth/2 after SetDepth.
        Assert.All(art.vertices, v => Assert.InRange(v.z, -2f, 2f));
    }

    [Fact]
    public void GetMeshInfo_OnTheUnderlineQuad_KeepsEveryInputVertex()
    {
        // The six-vertex bar RichTextEffect builds: v0, v4 and v5 are equal, and v5 is used only
        // by its own triangles.
        var quad = new[] { new Vector3(0, 0, 0), new Vector3(0, 1, 0), new Vector3(5, 1, 0), new Vector3(5, 0, 0), new Vector3(0, 0, 0), new Vector3(0, 0, 0) };
        // The triangles are (3, 1, 2) and (1, 3, 5).
        var mesh = new Mesh(quad.Select(p => new Vertex(p.x, p.y, p.z)).ToList(), new List<int> { 3, 1, 2, 1, 3, 5 });
        WordMesh wordMesh = WordArtEffect.GetMeshInfo(WordArtGlyphType.None, true, 0, 1, new[] { 4 }, mesh, quad);
        Assert.Equal(6, wordMesh.backVerticeStartIndex);
        Assert.Equal(12, wordMesh.edgeVerticeStartIndex);
        // 6 front plus 6 back vertices, then one six-vertex block for each of the 4 segments up to
        // the closing point v4.
        Assert.Equal(12 + 4 * 6, wordMesh.vertices.Length);
        Assert.All(wordMesh.triangles, i => Assert.InRange(i, 0, wordMesh.vertices.Length - 1));
        // The input triangles come first, unchanged, so v5 is still referenced and nothing is
        // renumbered.
        Assert.Equal(new[] { 3, 1, 2, 1, 3, 5 }, wordMesh.triangles.Take(6));
    }

    [Fact]
    public void Bezier_Cubic_GivesPointsOnTheCurve()
    {
        // From 0 to 6 with controls 0 and 6: 3 at the middle.
        Assert.Equal(3f, FontMath.Bezier(0f, 6f, 0f, 6f, 0.5f));
        // The double overload gives the same point as the float one.
        Assert.Equal(3d, FontMath.Bezier(0d, 6d, 0d, 6d, 0.5d));
    }
}
