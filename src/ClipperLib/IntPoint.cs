namespace PriviZo.FlyingText3D.ClipperLib
{
    /// <summary>
    /// A point in integer coordinates, as the polygon lists of ExPolygon hold them.
    /// </summary>
    public struct IntPoint
    {
    }
}
