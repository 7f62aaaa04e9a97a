/*
 * Plain containers for polygon triangulation data. A Contour is one ordered vertex loop, a Polygon
 * collects contours, and an Outline records a path as vertices paired with move-to or line-to
 * commands. A Mesh holds vertices with an integer edge list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PriviZo.FlyingText3D.Triangulation
{
    public class Contour
    {
        public List<Vertex> path;

        public int Size { get { return path.Count; } }

        /// <summary>
        /// The params array is copied element by element into a new list, so the caller's array is
        /// not kept.
        /// </summary>
        public Contour(params Vertex[] p)
        {
            path = new List<Vertex>();
            foreach (var v in p)
            {
                path.Add(v);
            }
        }

        public void Clear()
        {
            path.Clear();
        }
    }

    public class Mesh
    {
        public List<Vertex> Vertices;
        public List<int> Edges;

        public Mesh()
        {
            Vertices = new List<Vertex>();
            Edges = new List<int>();
        }

        /// <summary>
        /// Both lists are copied into new lists, so later adds or removes on the caller's lists do
        /// not affect this mesh.
        /// </summary>
        public Mesh(List<Vertex> v, List<int> e)
        {
            Vertices = new List<Vertex>(v);
            Edges = new List<int>(e);
        }
    }

    public class Outline<V>
    {
        public enum PathType { MoveTo, LineTo };

        /// <summary>
        /// Path and Types are parallel lists that stay index-aligned only while every vertex is
        /// added through AddVertex.
        /// </summary>
        public List<V> Path;
        public List<PathType> Types;

        public Outline()
        {
            Path = new List<V>();
            Types = new List<PathType>();
        }

        public int Size { get { return Path.Count; } }

        public void AddVertex(V v, PathType type)
        {
            Path.Add(v);
            Types.Add(type);
        }

        public void MoveTo(V v)
        {
            AddVertex(v, PathType.MoveTo);
        }

        public void LineTo(V v)
        {
            AddVertex(v, PathType.LineTo);
        }

        /// <summary>
        /// Appends the other outline's vertices with their commands in order, keeping each MoveTo
        /// so separate subpaths stay separate.
        /// </summary>
        public void AddOutline(Outline<V> outline)
        {
            for (int i = 0; i < outline.Size; i++ )
            {
                AddVertex(outline.Path[i], outline.Types[i]);
            }
        }
    }

    public class Polygon
    {
        public List<Contour> Contours;

        public int ContourCount { get { return Contours.Count; } }

        public Polygon()
        {
            Contours = new List<Contour>();
        }

        public Polygon(params Contour[] cs)
        {
            Contours = new List<Contour>();
            foreach (var c in cs)
            {
                Contours.Add(c);
            }
        }

        public void AddContour(Contour c)
        {
            Contours.Add(c);
        }

        public void PopContour()
        {
            // Removing from an empty polygon does nothing instead of throwing.
            if (Contours.Count > 0)
            {
                Contours.RemoveAt(Contours.Count - 1);
            }
        }
    }
}
