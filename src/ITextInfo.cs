using System;
using System.Collections.Generic;
using UnityEngine;

namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// Contract for one text box's layout input. Implementations are cloned through ICloneable, so
    /// every reference member such as padding, richInfo and paragraphInfo decides whether a clone
    /// shares or copies that data. textWidth and textHeight are measured before scaling.
    /// </summary>
    public interface  ITextInfo : ICloneable
    {
        /// <summary>
        /// 文字特效标签清单
        /// </summary>
        string text { get; set; }

        /// <summary>
        /// 文字特效富文本模块
        /// </summary>
        IRichInfo richInfo { get; set; }
        /// <summary>
        /// 背景颜色
        /// </summary>
        Color32 backColor { get; set; }

        /// <summary>
        /// 是否存在背景颜色模块
        /// </summary>
        bool hasBackColor { get; set; }
        
        /// <summary>
        /// 当量化文字框后才显示，文字显示部分宽度（未乘以缩放参数）
        /// </summary>
        float textWidth { get; set; }
        
        /// <summary>
        /// 当量化文字框后才显示，文字显示部分高度（未乘以缩放参数）
        /// </summary>
        float textHeight { get; set; }

        /// <summary>
        /// 文本方向
        /// </summary>
        TextDirection textDirection { get; set; }

        /// <summary>
        /// 内边距，范围边界 0 - 1
        /// </summary>
        IPadding padding { get; set; }

        /// <summary>
        /// 段落信息
        /// </summary>
        List<IParagraph> paragraphInfo { get; set; }

        /// <summary>
        /// 段落配置
        /// </summary>
        IParagraphExtend paragraphExtend { get; set; }
        
        /// <summary>
        /// 垂直对齐
        /// </summary>
        VerticalAlign verticalAlign { get; set; }

        /// <summary>
        /// 当竖排时，最大容纳宽度
        /// </summary>
        float maxWidth { get; set; }

        /// <summary>
        /// 影响用数据
        /// </summary>
        TextAdaption textAdaption { get; set; }

        /// <summary>
        /// 文本框返回限制范围（最小为外边距 + 内边距 + scale * minSize）
        /// </summary>
        Vector2 minSize { get; set; }

        /// <summary>
        /// 列数
        /// </summary>
        int columnCount { get; set; }

        /// <summary>
        /// 列间距
        /// </summary>
        float columnInterval { get; set; }

        /// <summary>
        /// 文字特效背景（底座）数据
        /// </summary>
        ITextBackImageModel backImageData { get; set; }

        /// <summary>
        /// 文本背景类型
        /// </summary>
        ItemTextBackImageType backgroundImageType { get; set; }

        /// <summary>
        /// 是否允许无限长一行
        /// </summary>
        bool isInfinityLineWidth { get; set; }

        /// <summary>
        /// 坐标
        /// </summary>
        Vector3 localPosition { get; set; }

        /// <summary>
        /// 是否是输入状态下的数据
        /// </summary>
        bool isInputing { get; set; }

        /// <summary>
        /// 理论父容器的坐标，该数据在文字容器的角度去看父容器的角度信息
        /// </summary>
        Vector3 parentLocalPosition { get; set; }

        /// <summary>
        /// 理论父容器的旋转角度，该数据在文字容器的角度去看父容器的角度信息
        /// </summary>
        Vector3 parentLocalRotation { get; set; }

        /// <summary>
        /// 理论父容器的缩放参数， 该数据在文字容器的角度去看父容器的角度信息
        /// </summary>
        Vector3 parentLocalScale { get; set; }

        /// <summary>
        /// 是否支持单词整体换行
        /// </summary>
        bool splitWord { get; set; }

    }
}
