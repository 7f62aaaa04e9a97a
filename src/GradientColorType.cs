namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// 填充风格-渐变色  | 直线 / 径向
    /// </summary>
    public enum GradientColorType
    {
        /// <summary>
        /// Linear runs along a direction; Ray spreads out from a centre.
        /// </summary>
        Linear,
        Ray,
    }
}
