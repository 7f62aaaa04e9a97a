/*
 * Winding of three points: clockwise, counterclockwise, or collinear.
 */
namespace PriviZo.FlyingText3D.Poly2Tri
{
    public enum Orientation { CW, CCW, Collinear }
}
