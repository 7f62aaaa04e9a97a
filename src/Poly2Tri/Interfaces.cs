/*
 * Lets a shape be handed to the triangulator. It exposes its input points and a mode:
 * unconstrained, constrained or polygon. It also has a result triangle list that AddTriangle and
 * AddTriangles grow and ClearTriangles empties. DTSweep is the only algorithm value.
 */
using System.Collections.Generic;

namespace PriviZo.FlyingText3D.Poly2Tri
{
    public enum TriangulationAlgorithm
    {
        DTSweep
    }

    public enum TriangulationMode
    {
        Unconstrained,
        Constrained,
        Polygon
    }

    public interface Triangulatable
    {
        TriangulationMode TriangulationMode { get; }
        IList<TriangulationPoint> Points { get; }
        IList<DelaunayTriangle> Triangles { get; }
        void Prepare( TriangulationContext tcx );
        void AddTriangle( DelaunayTriangle t );
        void AddTriangles( IEnumerable<DelaunayTriangle> list );
        void ClearTriangles();
    }
}
