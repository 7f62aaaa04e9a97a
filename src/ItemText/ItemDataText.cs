/*
 * Holds the plain data of one text item: transform values, size, text, style, paragraphs, padding,
 * background and layout options. Each is exposed as a get/set property over a private field, with
 * no checks. The parameterless constructor creates a default RichInfo, an initialised Padding and
 * a ParagraphExtend; several other defaults come from Text3DSetting. CopyFrom takes over the style
 * and layout values of an ITextInfo but leaves the transform, size and depth alone.
 * ItemText.SetTextInfo covers width and height itself.
 */
using System.Collections.Generic;
using PriviZo.FlyingText3D;
using UnityEngine;

namespace PriviZo.FlyingText3D.ItemText
{
    /// <summary>
    /// 文本数据数据
    /// </summary>
    public class ItemDataText : IItemDataText
    {
        #region 文本属性
        /// <summary>
        /// Starts empty rather than null.
        /// </summary>
        private string _text = "";
        private Color32 _backColor = Text3DSetting.BackColor;
        private bool _hasBackColor = Text3DSetting.HasBackColor;
        private ItemTextBackImageType _backgroundImageType = ItemTextBackImageType.none;
        /// <summary>
        /// Null until the constructor assigns a default RichInfo.
        /// </summary>
        private IRichInfo _richInfo;
        private TextDirection _textDirection = Text3DSetting.TextDirection;
        private VerticalAlign _verticalAlign = Text3DSetting.VerticalAlign;
        /// <summary>
        /// Starts as an empty list, so FontAlign's loop and GetTextMaxDepth work before any text is
        /// parsed.
        /// </summary>
        private List<IParagraph> _paragraphInfo = new List<IParagraph>();
        private IParagraphExtend _paragraphExtend;
        private IPadding _padding;
        /// <summary>
        /// Zero until set.
        /// </summary>
        private float _maxWidth;
        /// <summary>
        /// Null by default; no constructor here sets it.
        /// </summary>
        private ITextBackImageModel _backImageData;
        private TextAdaption _textAdaption = Text3DSetting.TextAdaption;
        /// <summary>
        /// One column with no gap by default.
        /// </summary>
        private int _columnCount = 1;
        private float _columnInterval = 0;
        /// <summary>
        /// Zero, so the clamps in ItemText's Width and Height setters only stop negative values: -5
        /// becomes 0.
        /// </summary>
        private Vector2 _minSize = Vector2.zero;
        private bool _isInfinityLineWidth = false;

        /// <summary>
        /// 文本局部位置
        /// </summary>
        private Vector3 _position = Vector3.zero;
        /// <summary>
        /// 文本局部旋转
        /// </summary>
        private Vector3 _rotation = Vector3.zero;
        /// <summary>
        /// 本文局部缩放
        /// </summary>
        private Vector3 _scale = Vector3.one;
        /// <summary>
        /// 宽度
        /// </summary>
        private float _width = Text3DSetting.TextWidth;
        /// <summary>
        /// 高度
        /// </summary>
        private float _height = Text3DSetting.TextHeight;
        /// <summary>
        /// 深度
        /// </summary>
        private float _depth = 0f;
        #endregion
        /// <summary>
        /// Fills the three objects that the field initialisers leave null: RichInfo, Padding and
        /// ParagraphExtend.
        /// </summary>
        public ItemDataText()
        {
            RichInfo = new RichInfo();
            // Defaults are applied to the new RichInfo before anything reads it.
            RichInfo.SetDefautValue();
            Padding padding = default(Padding);
            // Init must run on the local before it is assigned. default(Padding) followed by an
            // instance call implies a value type, and assigning it to IPadding stores a boxed copy
            // that later changes to the local would not reach.
            padding.Init();
            Padding = padding;
            ParagraphExtend = new ParagraphExtend();
        }
        
        /// <summary>
        /// Chains to the parameterless constructor first, so the defaults exist. The text is only
        /// stored, and ParagraphInfo stays empty until ItemText.ReplaceText builds it.
        /// </summary>
        public ItemDataText(string text):this()
        {
            Text = text;
        }

        public Vector3 Position
        {
            get { return _position; }
            set { _position = value; }
        }
        public Vector3 Rotation
        {
            get { return _rotation; }
            set { _rotation = value; }
        }
        public Vector3 Scale
        {
            get { return _scale; }
            set { _scale = value; }
        }
        /// <summary>
        /// No clamp here; the ItemText.Width setter applies the MinSize limit before writing.
        /// </summary>
        public float Width
        {
            get { return _width; }
            set { _width = value; }
        }
        public float Height
        {
            get { return _height; }
            set { _height = value; }
        }
        public float Depth
        {
            get { return _depth; }
            set { _depth = value; }
        }
        /// <summary>
        /// Stores the string only; paragraphs are not rebuilt from it.
        /// </summary>
        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }
        public IRichInfo RichInfo
        {
            get { return _richInfo; }
            set { _richInfo = value; }
        }
        public Color32 BackColor
        {
            get { return _backColor; }
            set { _backColor = value; }
        }
        public bool HasBackColor
        {
            get { return _hasBackColor; }
            set { _hasBackColor = value; }
        }
        public ItemTextBackImageType BackgroundImageType
        {
            get { return _backgroundImageType; }
            set { _backgroundImageType = value; }
        }
        public TextDirection TextDirection
        {
            get { return _textDirection; }
            set { _textDirection = value; }
        }
        public VerticalAlign VerticalAlign
        {
            get { return _verticalAlign; }
            set { _verticalAlign = value; }
        }
        public List<IParagraph> ParagraphInfo
        {
            get { return _paragraphInfo; }
            set { _paragraphInfo = value; }
        }
        public IParagraphExtend ParagraphExtend
        {
            get { return _paragraphExtend; }
            set { _paragraphExtend = value; }
        }
        public IPadding Padding
        {
            get { return _padding; }
            set { _padding = value; }
        }
        public float MaxWidth
        {
            get { return _maxWidth; }
            set { _maxWidth = value; }
        }
        public ITextBackImageModel BackImageData
        {
            get { return _backImageData; }
            set { _backImageData = value; }
        }
        public TextAdaption TextAdaption
        {
            get { return _textAdaption; }
            set { _textAdaption = value; }
        }
        public int ColumnCount
        {
            get { return _columnCount; }
            set { _columnCount = value; }
        }

        public float ColumnInterval
        {
            get { return _columnInterval; }
            set { _columnInterval = value; }
        }
        public Vector2 MinSize
        {
            get { return _minSize; }
            set { _minSize = value; }
        }

        public bool IsInfinityLineWidth
        {
            get { return _isInfinityLineWidth; }
            set { _isInfinityLineWidth = value; }
        }
        /// <summary>
        /// 复制属性
        /// </summary>
        /// <param name="textInfo">Text信息</param>
        public void CopyFrom(ITextInfo textInfo)
        {
            // Takes over every style and layout value of textInfo but not position, rotation,
            // scale, width, height or depth. No Clone is called, so the stored objects are
            // whatever the textInfo getters return.
            Text = textInfo.text;
            RichInfo = textInfo.richInfo;
            BackColor = textInfo.backColor;
            HasBackColor = textInfo.hasBackColor;
            BackImageData = textInfo.backImageData;
            BackgroundImageType = textInfo.backgroundImageType;
            TextDirection = textInfo.textDirection;
            VerticalAlign = textInfo.verticalAlign;
            ParagraphExtend = textInfo.paragraphExtend;
            ParagraphInfo = textInfo.paragraphInfo;
            Padding = textInfo.padding;
            ColumnCount = textInfo.columnCount;
            ColumnInterval = textInfo.columnInterval;
            MaxWidth = textInfo.maxWidth;
            TextAdaption = textInfo.textAdaption;
            MinSize = textInfo.minSize;
            IsInfinityLineWidth = textInfo.isInfinityLineWidth;
        }
    }
}
