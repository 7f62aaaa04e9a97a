using UnityEngine;

namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// 填充风格-填充方式
    /// </summary>
    public enum FillingType
    {
        /// <summary>
        /// 无填充
        /// </summary>
        None = 1,
        /// <summary>
        /// 纯色
        /// </summary>
        TrueColor = 0,
        /// <summary>
        /// 渐变色
        /// </summary>
        GradientColor = 2,
        /// <summary>
        /// 图片填充
        /// </summary>
        Texture = 3,
    }
}
