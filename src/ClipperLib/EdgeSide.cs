/*
 * Internal side marker, with esLeft fixed at 0 and esRight at 1.
 */
namespace PriviZo.FlyingText3D.ClipperLib
{
    enum EdgeSide { esLeft = 0, esRight = 1 };
}
