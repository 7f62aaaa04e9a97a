/*
 * Describes the data for a text item. It holds a transform (Position, Rotation and Scale), a box
 * size with Depth, and text layout settings such as rich text, direction, paragraphs, padding,
 * columns and background. Most of the layout properties share their types with the matching
 * ITextInfo members. Because of this, CopyFrom can take a text info and fill this item from it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace  PriviZo.FlyingText3D.ItemText
{
    public interface IItemDataText
    {
        Vector3 Position { get; set; }
        Vector3 Rotation { get; set; }
        Vector3 Scale { get; set; }
        float Width { get; set; }
        float Height { get; set; }
        float Depth { get; set; }   // depth
        string Text { get; set; }
        IRichInfo RichInfo { get; set; }
        Color32 BackColor { get; set; }
        bool HasBackColor { get; set; }
        ItemTextBackImageType BackgroundImageType { get; set; }
        TextDirection TextDirection { get; set; }
        VerticalAlign VerticalAlign { get; set; }
        List<IParagraph> ParagraphInfo { get; set; }
        IParagraphExtend ParagraphExtend { get; set; }
        IPadding Padding { get; set; }
        float MaxWidth { get; set; }
        ITextBackImageModel BackImageData { get; set; }
        TextAdaption TextAdaption { get; set; }
        int ColumnCount { get; set; }
        float ColumnInterval { get; set; }
        Vector2 MinSize { get; set; }
        bool IsInfinityLineWidth { get; set; }

        void CopyFrom(ITextInfo textInfo);
    }
}
