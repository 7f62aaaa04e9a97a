using System;
using System.Collections.Generic;
using UnityEngine;

namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// Builds the extruded mesh of a glyph, or of an under/strike line, from its flat
    /// triangulation, in the layout that SharpFontMeshInfo.SetDepth and GenerateText read.
    /// </summary>
    public static class WordArtEffect
    {
        // A mitred outline corner reaches at most this many outline widths from its vertex.
        const float MiterLimit = 2f;

        /// <summary>
        /// contours holds the last vertex index of each contour; a segment between two equal
        /// points (the closing repeat FreeType adds) gets no block. Vertices are the front copy,
        /// the back copy, and then, when haveEdge or outlineWidth > 0, one block per segment a-b:
        /// 6 side vertices a,a,b,a,b,b (z front, back, front, back, back, front after SetDepth)
        /// and, with an outline, 12 shell vertices: a ring from the segment to the segment pushed
        /// out by outlineWidth, on the back side (6-11) and on the front side (12-17). The side
        /// slots are there even without haveEdge, as SetDepth expects them, but get triangles
        /// only with it. Triangles: with a word-art glyph type the back faces (drawn with the
        /// word-art edge material) and then the front faces (drawn with the word-art material);
        /// otherwise front then back faces and a negative wordArtTriangleStartIndex; then side
        /// walls and shell rings (drawn with the edge material).
        /// </summary>
        public static WordMesh GetMeshInfo(WordArtGlyphType type, bool haveEdge, float outlineWidth, int contourCount, int[] contours, Triangulation.Mesh mesh, Vector3[] vertices)
        {
            int n = vertices.Length;
            bool shell = outlineWidth > 0;
            bool wordArt = type != WordArtGlyphType.None;
            List<Vector3> verts = new List<Vector3>(vertices);
            verts.AddRange(vertices);

            // The input triangles are clockwise, so they face -z: the front keeps them, the back
            // gets them reversed.
            List<int> faces = mesh.Edges;
            List<int> tris = new List<int>(faces.Count * 2);
            if (!wordArt)
            {
                tris.AddRange(faces);
            }
            for (int i = faces.Count - 1; i >= 0; i--)
            {
                tris.Add(faces[i] + n);
            }
            int wordArtStart = tris.Count;
            if (wordArt)
            {
                tris.AddRange(faces);
            }
            int edgeStart = tris.Count;

            if (haveEdge || shell)
            {
                int count = Math.Min(contourCount, contours.Length);
                int start = 0;
                for (int c = 0; c < count; c++)
                {
                    int end = Math.Min(contours[c], n - 1);
                    // Walls and rings face away from the filled side of each contour.
                    float side = Side(vertices, faces, start, end);
                    bool flip = side < 0;
                    for (int j = start; j <= end; j++)
                    {
                        int k = j < end ? j + 1 : start;
                        Vector3 a = vertices[j], b = vertices[k];
                        if (a.x == b.x && a.y == b.y)
                        {
                            continue;
                        }
                        int i = verts.Count;
                        verts.Add(a); verts.Add(a); verts.Add(b);
                        verts.Add(a); verts.Add(b); verts.Add(b);
                        if (haveEdge)
                        {
                            AddTriangle(tris, i, flip);
                            AddTriangle(tris, i + 3, flip);
                        }
                        if (shell)
                        {
                            Vector3 ao = a + Offset(vertices, start, end, j, side) * outlineWidth;
                            Vector3 bo = b + Offset(vertices, start, end, k, side) * outlineWidth;
                            verts.Add(a); verts.Add(bo); verts.Add(ao);
                            verts.Add(a); verts.Add(b); verts.Add(bo);
                            verts.Add(a); verts.Add(ao); verts.Add(bo);
                            verts.Add(a); verts.Add(bo); verts.Add(b);
                            for (int t = 6; t < 18; t += 3)
                            {
                                AddTriangle(tris, i + t, flip);
                            }
                        }
                    }
                    start = end + 1;
                }
            }

            WordMesh wordMesh = new WordMesh();
            wordMesh.vertices = verts.ToArray();
            wordMesh.triangles = tris.ToArray();
            wordMesh.fronVerticeStartIndex = 0;
            wordMesh.backVerticeStartIndex = n;
            wordMesh.edgeVerticeStartIndex = n * 2;
            wordMesh.triangleStartIndex = 0;
            wordMesh.wordArtTriangleStartIndex = wordArt ? wordArtStart : -1;
            wordMesh.edgeTriangleStartIndex = edgeStart;
            wordMesh.subMeshCount = (wordArt ? 2 : 1) + (tris.Count > edgeStart ? 1 : 0);
            return wordMesh;
        }

        static void AddTriangle(List<int> tris, int i, bool flip)
        {
            tris.Add(i);
            tris.Add(flip ? i + 2 : i + 1);
            tris.Add(flip ? i + 1 : i + 2);
        }

        /// <summary>
        /// 1 when the front triangles fill the right of contour start..end (the glyph convention:
        /// outer contours run clockwise), -1 when they fill its left; probed beside its longest
        /// segment, and 1 when that tells nothing.
        /// </summary>
        static float Side(Vector3[] vertices, List<int> faces, int start, int end)
        {
            int best = -1;
            float length = 0;
            for (int j = start; j <= end; j++)
            {
                Vector3 d = vertices[j < end ? j + 1 : start] - vertices[j];
                float l = (float)Math.Sqrt(d.x * d.x + d.y * d.y);
                if (l > length)
                {
                    length = l;
                    best = j;
                }
            }
            if (best < 0)
            {
                return 1f;
            }
            Vector3 a = vertices[best], b = vertices[best < end ? best + 1 : start];
            Vector3 mid = (a + b) * 0.5f;
            Vector3 step = Unit(a.y - b.y, b.x - a.x) * (length * 1e-3f);
            bool left = Covered(vertices, faces, mid + step);
            bool right = Covered(vertices, faces, mid - step);
            return left && !right ? -1f : 1f;
        }

        static bool Covered(Vector3[] vertices, List<int> faces, Vector3 p)
        {
            for (int t = 0; t + 2 < faces.Count; t += 3)
            {
                Vector3 a = vertices[faces[t]], b = vertices[faces[t + 1]], c = vertices[faces[t + 2]];
                float d1 = (b.x - a.x) * (p.y - a.y) - (b.y - a.y) * (p.x - a.x);
                float d2 = (c.x - b.x) * (p.y - b.y) - (c.y - b.y) * (p.x - b.x);
                float d3 = (a.x - c.x) * (p.y - c.y) - (a.y - c.y) * (p.x - c.x);
                if ((d1 >= 0 && d2 >= 0 && d3 >= 0) || (d1 <= 0 && d2 <= 0 && d3 <= 0))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The mitred push-out of vertex j of the contour start..end, one outline width long
        /// along each neighbouring segment's normal. side 1 pushes to the left of the contour's
        /// direction.
        /// </summary>
        static Vector3 Offset(Vector3[] vertices, int start, int end, int j, float side)
        {
            // The nearest different points before and after j, round the contour.
            int size = end - start + 1;
            int p = j, q = j;
            for (int s = 0; s < size && vertices[p].x == vertices[j].x && vertices[p].y == vertices[j].y; s++)
            {
                p = p > start ? p - 1 : end;
            }
            for (int s = 0; s < size && vertices[q].x == vertices[j].x && vertices[q].y == vertices[j].y; s++)
            {
                q = q < end ? q + 1 : start;
            }
            Vector3 d1 = vertices[j] - vertices[p];
            Vector3 d2 = vertices[q] - vertices[j];
            Vector3 n1 = Unit(-d1.y * side, d1.x * side);
            Vector3 n2 = Unit(-d2.y * side, d2.x * side);
            Vector3 m = n1 + n2;
            if (m.magnitude < 1e-4f)
            {
                return n1;
            }
            m = Unit(m.x, m.y);
            float cos = Vector3.Dot(m, n1);
            return m * Math.Min(1f / Math.Max(cos, 1e-4f), MiterLimit);
        }

        // Unlike Vector3.normalized, this also gives a direction for segments shorter than 1e-5.
        static Vector3 Unit(float x, float y)
        {
            float length = (float)Math.Sqrt(x * x + y * y);
            return length > 0 ? new Vector3(x / length, y / length, 0) : Vector3.zero;
        }
    }
}
