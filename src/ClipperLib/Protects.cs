/*
 * Flags enum in which ipBoth is 3, the bitwise union of ipLeft and ipRight.
 */
using System;

namespace PriviZo.FlyingText3D.ClipperLib
{
    [Flags]enum Protects { ipNone = 0, ipLeft = 1, ipRight = 2, ipBoth = 3 };
}
