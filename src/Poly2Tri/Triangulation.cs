namespace PriviZo.FlyingText3D.Poly2Tri
{
    /// <summary>
    /// The types that Triangulatable names.
    /// </summary>
    public class TriangulationPoint
    {
    }

    public class DelaunayTriangle
    {
    }

    public class TriangulationContext
    {
    }
}
