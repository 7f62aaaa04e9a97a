/*
 * Five gradient directions with implicit ordinals, from LowerRight at 0 through UpperLeft at 4.
 */
namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// 渐变方向
    /// </summary>
    public enum GradientDirection
    {
        LowerRight,
        LowerLeft,
        Center,
        UpperRight,
        UpperLeft,
    }
}
