/*
 * Lists the four boolean operations a clip can perform between polygon sets.
 */
namespace PriviZo.FlyingText3D.ClipperLib
{
    public enum ClipType { ctIntersection, ctUnion, ctDifference, ctXor };
}
