/*
 * Contract for four edge paddings with per-axis on/off flags and read-only Horizontal and Vertical
 * values. ItemText sets each axis by halving a width.
 */
namespace PriviZo.FlyingText3D
{
    public interface IPadding : System.ICloneable
    {
        float left { get; set;}

        float top { get; set;}

        float right { get; set;}

        float bottom { get; set;}

        bool hasHorizontalPadding { get; set;}

        bool hasVerticalPadding { get; set;}

        float Horizontal { get;}

        float Vertical { get;}
    }
}
