/*
 * Internal three-way result: low range, high range, or error.
 */
namespace PriviZo.FlyingText3D.ClipperLib
{
    enum RangeTest { rtLo, rtHi , rtError};
}
