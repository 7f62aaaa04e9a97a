/*
 * Stores the four edge margins of a paragraph plus flags saying whether horizontal and vertical
 * padding apply. Horizontal and Vertical read the sum of opposite edges, and their setters split a
 * total evenly between them. Init fills both pairs from the global settings and turns both flags
 * on. As a struct it is copied on every assignment, and Clone returns a boxed memberwise copy.
 */
using System;

namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// 段落边距
    /// </summary>
    [Serializable]
    public struct Padding : IPadding, ICloneable
    {
        /// <summary>
        /// 左边距
        /// </summary>
        public float left { get; set; }
        /// <summary>
        /// 上边距
        /// </summary>
        public float top { get; set; }

        /// <summary>
        /// 右边距
        /// </summary>
        public float right { get; set; }
        /// <summary>
        /// 下边距
        /// </summary>
        public float bottom { get; set; }

        /// <summary>
        /// 是否包含水平方向的Padding
        /// </summary>
        public bool hasHorizontalPadding { get; set; }

        /// <summary>
        /// 是否包含垂直方向的Padding
        /// </summary>
        public bool hasVerticalPadding { get; set; }

        /// <summary>
        /// 水平方向的Padding
        /// </summary>
        public float Horizontal
        {
            get
            {
                return left + right;
            }
            set
            {
                // Any earlier uneven split is lost: left 2 and right 6, then Horizontal = 8,
                // leaves 4 and 4.
                left = right = value * 0.5f;
            }
        }

        /// <summary>
        /// 垂直方向的Padding
        /// </summary>
        public float Vertical
        {
            get
            {
                return top + bottom;
            }
            set
            {
                top = bottom = value * 0.5f;
            }
        }

        /// <summary>
        /// Until this runs, a default Padding has zero margins and both flags false.
        /// </summary>
        public void Init()
        {
            hasHorizontalPadding = true;
            hasVerticalPadding = true;
            left = right = Text3DSetting.PaddingWidth;
            top = bottom = Text3DSetting.PaddingHeight;
        }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
