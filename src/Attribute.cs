/*
 * Holds the settings and measured results for laying out one block of 3D text: style, box size,
 * wrapping limits, alignment, materials, paragraphs, columns, background image and transforms.
 * Most members are plain fields set by other code. isAutoAdjustBorder, GetTextBoxWidth and
 * GetTextBoxHeight derive their answers from the box size, padding, textDirection,
 * isInfinityLineWidth and the measured realWidth and realHeight. Their answers therefore follow
 * whatever values were last stored in those measured fields.
 */
using PriviZo.FlyingText3D;
using System.Collections.Generic;
using UnityEngine;

namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// As a struct, Attribute is copied by value, but the list fields still refer to the same List
    /// objects in every copy, so changing their contents is seen through each copy.
    /// </summary>
    public struct Attribute
    {
        public IRichInfo richInfo;
        public Color32 backColor;
        public bool hasBackColor;
        /// <summary>
        /// textDirection
        /// </summary>
        public TextDirection textDirection;
        /// <summary>
        /// Text width
        /// </summary>
        public float textWidth;
        /// <summary>
        /// 文本高度
        /// </summary>
        public float textHeight;
        /// <summary>
        /// Max width of one line. When <1,the word will not wrap automatically .
        /// </summary>
        public float maxWidth;
        /// <summary>
        /// The max width of the join word. When < 0,the word's width doesn't limited.
        /// </summary>
        public float maxWordWidth;
        /// <summary>
        /// The max height of the join word. When < 0,the height Width doesn't limited.
        /// </summary>
        public float maxWordHeight;
        public int resolution;
        public VerticalAlign verticalAlign;
        public TextAnchor anchor;
        public ZAnchor zAnchor;
        public bool separateObjects;
        public bool combineCollider;
        public bool separateEdge;
        public Material material;
        public Material richEffectMaterial;
        public Material edgeMaterial;
        public IPadding padding;
        public List<IParagraph> paragraphInfo;
        public IParagraphExtend paragraphExtend;
        public TextAdaption textAdaption;
        public Vector2 minSize;
        public int columnCount;
        public float columnInterval;
        public ITextBackImageModel backImageData;
        public ItemTextBackImageType backgroundImageType;
        public bool isInfinityLineWidth;
        public bool isInputing;
        public Vector3 localPosition;
        public Vector3 parentLocalPosition;
        //memory care Quaternion.eulerAngles will GC
        public Vector3 parentLocalRotation;
        //memory care Quaternion.eulerAngles will GC
        public Vector3 parentLocalScale;
        public bool splitWord;

        /// <summary>
        /// 富文本数据
        /// </summary>
        public string text;

        public List<LineInfo> lineInfos;

        /// <summary>
        /// True when the border should follow the content. This always holds for AdaptionByWord.
        /// For NoAdaptionButWrapText it holds only when the content plus padding exceeds the box:
        /// width is compared for vertical text and height for horizontal text. Example: horizontal
        /// text with textHeight 10, realHeight 9 and padding.Vertical 2 gives 10 &lt; 11, so true.
        /// The other modes give false.
        /// </summary>
        public bool isAutoAdjustBorder { get {
                var result = false;
                switch (textAdaption)
                {
                    case TextAdaption.AdaptionByWord:
                        result = true;
                        break;
                    case TextAdaption.NoAdaptionButWrapText:
                        if (FlyingText.IsVertical(textDirection))
                        {
                            if (textWidth < realWidth + padding.Horizontal)
                            {
                                result = true;
                            }
                        }
                        else
                        {
                            if (textHeight < realHeight + padding.Vertical)
                            {
                                result = true;
                            }
                        }
                        break;
                    case TextAdaption.NoAdaption:
                        break;
                    case TextAdaption.AdaptionByWordWhenEdit:
                        break;
                    case TextAdaption.IndentWhenOverflowed:
                        break;
                }
                return result;
            }}

        /// <summary>
        /// realWidth and realHeight are the measured content size that isAutoAdjustBorder and the
        /// text-box getters compare with or return.
        /// </summary>
        public float realWidth;
        public float realHeight;
        public Vector3 addPos;
        public List<int> columnLines;

        /// <summary>
        /// 除去padding的textWidth
        /// </summary>
        public float GetTextBoxWidth()
        {
            // Horizontal text with unlimited line width reports the content width instead.
            // Otherwise padding is subtracted: textWidth 100 with padding.Horizontal 10 gives 90.
            if (!FlyingText.IsVertical(textDirection) && isInfinityLineWidth)
            {
                return realWidth;
            }
            else
            {
                return textWidth - padding.Horizontal;
            }
        }

        /// <summary>
        /// 除去padding的textHeight
        /// </summary>
        public float GetTextBoxHeight()
        {
            // This mirrors GetTextBoxWidth for vertical text, where lines run along the height, so
            // unlimited line width reports realHeight; otherwise textHeight minus
            // padding.Vertical.
            if (FlyingText.IsVertical(textDirection) && isInfinityLineWidth)
            {
                return realHeight;
            }
            else
            {
                return textHeight - padding.Vertical;
            }
        }
    }
}
