/*
 * Internal two-way direction flag: right-to-left or left-to-right.
 */
namespace PriviZo.FlyingText3D.ClipperLib
{
    enum Direction { dRightToLeft, dLeftToRight };
}
