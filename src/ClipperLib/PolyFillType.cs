/*
 * Fill rules that decide which regions count as inside: even-odd, non-zero, positive or negative
 * winding.
 */
namespace PriviZo.FlyingText3D.ClipperLib
{
    public enum PolyFillType { pftEvenOdd, pftNonZero, pftPositive, pftNegative };
    
}
