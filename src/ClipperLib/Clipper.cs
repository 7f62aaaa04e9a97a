/*
 * Defines the join styles used when offsetting, and ExPolygon, which pairs one outer IntPoint ring
 * with a list of hole rings.
 */
using System.Collections.Generic;
using System.IO;

namespace PriviZo.FlyingText3D.ClipperLib
{
using Path = List<IntPoint>;
using Paths = List<List<IntPoint>>;

  public enum JoinType { jtSquare, jtRound, jtMiter };

  public struct ExPolygon
  {
   public List<IntPoint> outer;//IntPoint
   public List<List<IntPoint>> holes;//IntPoint
  }
}
