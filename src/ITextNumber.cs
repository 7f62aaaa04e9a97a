using System;
using UnityEngine;

namespace PriviZo.FlyingText3D
{
   /// <summary>
   /// TabWidth is read-only, so it is derived from the other members instead of being set.
   /// MinLabelWidth counts only the glyphs and pictures of the label, not the spacing after it.
   /// </summary>
   public interface ITextNumber:ICloneable
    {
        /// <summary>
        /// 行标类型
        /// </summary>
        TextNumberType NumberType { get; set; }
        /// <summary>
        /// 段落索引
        /// </summary>
        int ParagraphIndex { get; set; }
        /// <summary>
        /// 列表等级
        /// </summary>
        int ListLevel { get; set; }
        /// <summary>
        /// 总占位宽度
        /// </summary>
        float TabWidth { get; }
        /// <summary>
        /// 间距字符串的的最小宽度（不包括间距部分，只有字符和图片）
        /// </summary>
        float MinLabelWidth { get; set; }
        /// <summary>
        /// 当前序号
        /// </summary>
        int Number { get; set; }
        /// <summary>
        /// 行标颜色
        /// </summary>
        Color32 Color { get; set; }
        /// <summary>
        /// 图片路径
        /// </summary>
        string PicPath { get; set; }
        /// <summary>
        /// 显示序号
        /// </summary>
        bool IsShowNumber { get; set; }

        bool IsProjectNumberFunc();

    }
}
