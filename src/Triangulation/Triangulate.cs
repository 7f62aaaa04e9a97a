using System;
using System.Collections.Generic;

namespace PriviZo.FlyingText3D.Triangulation
{
    /// <summary>
    /// Ear-clipping triangulation of a glyph polygon. Contours wound against the largest contour
    /// are holes; each hole is bridged into the smallest outer contour around it, and every outer
    /// contour is then clipped on its own, so several separate outer contours are allowed.
    /// Overlapping outer contours give overlapping triangles; contours that cross each other to
    /// cut shapes out (a few CJK fonts do this) are not resolved.
    /// </summary>
    public static class Triangulation
    {
        /// <summary>
        /// Vertices holds every contour vertex in input order, closing duplicates included, so
        /// contour end indices still index it. Edges holds three indices per triangle, clockwise
        /// in XY (facing -z). Degenerate contours are skipped, and a ring that has no ear left is
        /// left unfinished, so odd input never loops or throws.
        /// </summary>
        public static Mesh Triangulate(Polygon p)
        {
            Mesh mesh = new Mesh();
            List<Vertex> v = mesh.Vertices;
            List<List<int>> rings = new List<List<int>>();
            List<double> areas = new List<double>();
            int largest = -1;
            foreach (var contour in p.Contours)
            {
                int start = v.Count;
                v.AddRange(contour.path);
                // Repeated points, the closing one included, are left out of the ring.
                List<int> ring = new List<int>();
                for (int i = start; i < v.Count; i++)
                {
                    if (ring.Count == 0 || !Equal(v[i], v[ring[ring.Count - 1]]))
                    {
                        ring.Add(i);
                    }
                }
                while (ring.Count > 1 && Equal(v[ring[0]], v[ring[ring.Count - 1]]))
                {
                    ring.RemoveAt(ring.Count - 1);
                }
                double area = ring.Count < 3 ? 0 : Area(v, ring);
                rings.Add(ring);
                areas.Add(area);
                if (area != 0 && (largest < 0 || Math.Abs(area) > Math.Abs(areas[largest])))
                {
                    largest = areas.Count - 1;
                }
            }
            if (largest < 0)
            {
                return mesh;
            }

            // Outer rings are turned counter-clockwise and holes clockwise for the clipping; each
            // hole goes to the smallest outer ring that holds most of its points. holes[i] is null
            // unless ring i is clipped as an outer ring.
            double sign = Math.Sign(areas[largest]);
            List<List<int>>[] holes = new List<List<int>>[rings.Count];
            for (int i = 0; i < rings.Count; i++)
            {
                if (areas[i] == 0 || (areas[i] > 0) != (sign > 0))
                {
                    continue;
                }
                if (areas[i] < 0)
                {
                    rings[i].Reverse();
                }
                holes[i] = new List<List<int>>();
            }
            for (int i = 0; i < rings.Count; i++)
            {
                if (areas[i] == 0 || holes[i] != null)
                {
                    continue;
                }
                if (areas[i] > 0)
                {
                    rings[i].Reverse();
                }
                int parent = -1;
                for (int j = 0; j < rings.Count; j++)
                {
                    if (holes[j] != null && (areas[j] > 0) == (sign > 0) && Contains(v, rings[j], rings[i]) && (parent < 0 || Math.Abs(areas[j]) < Math.Abs(areas[parent])))
                    {
                        parent = j;
                    }
                }
                if (parent >= 0)
                {
                    holes[parent].Add(rings[i]);
                }
                else
                {
                    // Not inside any outer contour: filled, as FreeType's non-zero rule fills it.
                    rings[i].Reverse();
                    holes[i] = new List<List<int>>();
                }
            }

            for (int i = 0; i < rings.Count; i++)
            {
                if (holes[i] == null)
                {
                    continue;
                }
                // Holes further right are bridged first, so a later hole may bridge into an
                // earlier one.
                holes[i].Sort((a, b) => v[Rightmost(v, b)].x.CompareTo(v[Rightmost(v, a)].x));
                List<int> ring = rings[i];
                foreach (var hole in holes[i])
                {
                    ring = Bridge(v, ring, hole);
                }
                Clip(v, ring, mesh.Edges);
            }
            return mesh;
        }

        /// <summary>
        /// Joins a clockwise hole into a counter-clockwise ring through a two-way cut from the
        /// hole's rightmost point M to a ring point R that M sees. A hole with no ring edge to its
        /// right is dropped.
        /// </summary>
        static List<int> Bridge(List<Vertex> v, List<int> ring, List<int> hole)
        {
            int m = hole.IndexOf(Rightmost(v, hole));
            Vertex pm = v[hole[m]];
            // The nearest ring edge that a ray from M towards +x crosses.
            int n = ring.Count;
            int edge = -1;
            double ix = double.MaxValue;
            for (int i = 0; i < n; i++)
            {
                Vertex a = v[ring[i]], b = v[ring[(i + 1) % n]];
                if ((a.y > pm.y) != (b.y > pm.y))
                {
                    double x = a.x + (pm.y - a.y) * (b.x - a.x) / (b.y - a.y);
                    if (x >= pm.x && x < ix)
                    {
                        ix = x;
                        edge = i;
                    }
                }
            }
            if (edge < 0)
            {
                return ring;
            }
            // R is the right end of that edge, unless a ring point inside the triangle M, I, R has
            // a smaller angle to the ray: the one with the smallest angle (then the nearest) is
            // visible from M.
            Vertex e0 = v[ring[edge]], e1 = v[ring[(edge + 1) % n]];
            Vertex pr = e0.x > e1.x ? e0 : e1;
            Vertex pi = new Vertex(ix, pm.y);
            if (pr.y == pm.y)
            {
                pi = pr;
            }
            Vertex r0 = pr;
            foreach (int k in ring)
            {
                Vertex q = v[k];
                bool inside = r0.y > pm.y ? InTriangle(pm, pi, r0, q) : InTriangle(pm, r0, pi, q);
                if (q.x >= pm.x && inside && Closer(pm, q, pr))
                {
                    pr = q;
                }
            }
            // Several ring points may lie on R (earlier bridges); the cut uses the one whose
            // corner opens towards M.
            int r = -1;
            for (int i = 0; i < n; i++)
            {
                if (Equal(v[ring[i]], pr) && (r < 0 || Opens(v, ring, i, pm)))
                {
                    r = i;
                }
            }

            // ... R, M, the hole round to M again, R, ...
            List<int> merged = new List<int>(n + hole.Count + 2);
            merged.AddRange(ring.GetRange(0, r + 1));
            for (int i = 0; i <= hole.Count; i++)
            {
                merged.Add(hole[(m + i) % hole.Count]);
            }
            merged.AddRange(ring.GetRange(r, n - r));
            return merged;
        }

        /// <summary>
        /// Clips ears off a counter-clockwise ring and adds them to edges turned clockwise. Points
        /// in a straight line are dropped without a triangle; when a full turn finds no ear, the
        /// rest of the ring stays unfilled.
        /// </summary>
        static void Clip(List<Vertex> v, List<int> ring, List<int> edges)
        {
            int n = ring.Count;
            int[] prev = new int[n];
            int[] next = new int[n];
            for (int i = 0; i < n; i++)
            {
                prev[i] = (i + n - 1) % n;
                next[i] = (i + 1) % n;
            }
            int left = n;
            int b = 0;
            int misses = 0;
            while (left >= 3 && misses < left)
            {
                int a = prev[b], c = next[b];
                Vertex pa = v[ring[a]], pb = v[ring[b]], pc = v[ring[c]];
                double cross = Cross(pa, pb, pc);
                double scale = Dist2(pa, pb) + Dist2(pb, pc);
                bool flat = Math.Abs(cross) <= 1e-10 * scale;
                if (!flat && (cross < 0 || !IsEar(v, ring, prev, next, a, b, c)))
                {
                    b = c;
                    misses++;
                    continue;
                }
                if (!flat)
                {
                    edges.Add(ring[a]);
                    edges.Add(ring[c]);
                    edges.Add(ring[b]);
                }
                next[a] = c;
                prev[c] = a;
                left--;
                misses = 0;
                // After a straight point the corner before it may have become an ear.
                b = flat ? a : c;
            }
        }

        /// <summary>
        /// An ear holds no concave or straight ring point inside or on it, apart from points that
        /// lie on its own corners (the two ends of a bridge).
        /// </summary>
        static bool IsEar(List<Vertex> v, List<int> ring, int[] prev, int[] next, int a, int b, int c)
        {
            Vertex pa = v[ring[a]], pb = v[ring[b]], pc = v[ring[c]];
            for (int i = next[c]; i != a; i = next[i])
            {
                Vertex q = v[ring[i]];
                if (Equal(q, pa) || Equal(q, pb) || Equal(q, pc))
                {
                    continue;
                }
                if (InTriangle(pa, pb, pc, q) && Cross(v[ring[prev[i]]], q, v[ring[next[i]]]) <= 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Whether the inner corner of the counter-clockwise ring at position i contains point p.
        /// </summary>
        static bool Opens(List<Vertex> v, List<int> ring, int i, Vertex p)
        {
            int n = ring.Count;
            Vertex a = v[ring[(i + n - 1) % n]], b = v[ring[i]], c = v[ring[(i + 1) % n]];
            if (Cross(a, b, c) >= 0)
            {
                return Cross(b, c, p) >= 0 && Cross(a, b, p) >= 0;
            }
            return Cross(b, c, p) >= 0 || Cross(a, b, p) >= 0;
        }

        // Whether q has a smaller angle to the +x ray from m than r, or the same angle and is nearer.
        static bool Closer(Vertex m, Vertex q, Vertex r)
        {
            double t = Math.Abs(q.y - m.y) * (r.x - m.x) - Math.Abs(r.y - m.y) * (q.x - m.x);
            return t < 0 || (t == 0 && Dist2(m, q) < Dist2(m, r));
        }

        // Inclusive test for a counter-clockwise (or flat) triangle.
        static bool InTriangle(Vertex a, Vertex b, Vertex c, Vertex p)
        {
            return Cross(a, b, p) >= 0 && Cross(b, c, p) >= 0 && Cross(c, a, p) >= 0;
        }

        // Whether more than half the points of the hole lie inside the ring (crossing-number test),
        // so a hole that touches its outer contour still finds it.
        static bool Contains(List<Vertex> v, List<int> ring, List<int> hole)
        {
            int count = 0;
            foreach (int h in hole)
            {
                Vertex p = v[h];
                bool inside = false;
                for (int i = 0, j = ring.Count - 1; i < ring.Count; j = i++)
                {
                    Vertex a = v[ring[i]], b = v[ring[j]];
                    if ((a.y > p.y) != (b.y > p.y) && p.x < a.x + (p.y - a.y) * (b.x - a.x) / (b.y - a.y))
                    {
                        inside = !inside;
                    }
                }
                count += inside ? 1 : 0;
            }
            return count * 2 > hole.Count;
        }

        static int Rightmost(List<Vertex> v, List<int> ring)
        {
            int m = ring[0];
            foreach (int i in ring)
            {
                if (v[i].x > v[m].x)
                {
                    m = i;
                }
            }
            return m;
        }

        // Twice the signed area; positive when counter-clockwise.
        static double Area(List<Vertex> v, List<int> ring)
        {
            double sum = 0;
            for (int i = 0, j = ring.Count - 1; i < ring.Count; j = i++)
            {
                sum += (v[ring[j]].x - v[ring[i]].x) * (v[ring[j]].y + v[ring[i]].y);
            }
            return sum;
        }

        // Positive when a, b, c turn counter-clockwise.
        static double Cross(Vertex a, Vertex b, Vertex c)
        {
            return (b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x);
        }

        static double Dist2(Vertex a, Vertex b)
        {
            return (b.x - a.x) * (b.x - a.x) + (b.y - a.y) * (b.y - a.y);
        }

        static bool Equal(Vertex a, Vertex b)
        {
            return a.x == b.x && a.y == b.y;
        }
    }
}
