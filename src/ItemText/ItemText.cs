/*
 * Wraps an IItemDataText and keeps it in step with a Unity object tree: a holder Transform,
 * TransModel, whose child carries a TextObjectInfo produced by FlyingText.GetObject. Most
 * properties only read and write the data object. A few setters also push the value to TransModel
 * or to the TextObjectInfo when one exists; the rest take effect on the next rebuild. ParseTo must
 * run first to create the holder. UpdateText then rebuilds the child from GetTextInfo, moves its
 * BoxColliders onto the holder and reads width, height and depth back into the data.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PriviZo.FlyingText3D;
using UnityEngine;

namespace PriviZo.FlyingText3D.ItemText
{
    /// <summary>
    /// 文字组件类
    /// </summary>

    public sealed class ItemText
    {
        /// <summary>
        /// 文本属性
        /// </summary>
        public IItemDataText itemDataText;
        /// <summary>
        /// 根据点阵字体大小获取原重现Size
        /// </summary>
        /// <param name="msSize">点阵字体大小</param>
        /// <returns>原型号字号</returns>
        public static FontSizeEnum GetFontSizeByMsFont(int msSize)
        {
            // Only forwards to FontSizeTrans.GetFontSize, which holds the mapping itself.
            return FontSizeTrans.GetFontSize(msSize);
        }
        private GameObject textBackground;
        
        /// <summary>
        /// 处理文字中的中日韩宽度空格(U+3000)
        /// </summary>
        /// <param name="text">文本内容</param>
        /// <returns>处理后的文本</returns>
        public static string ReplaceSBCCase(string text)
        {
            return text.Replace("\u3000", " ");
        }

        #region 基本属性

        /// <summary>
        ///局部坐标
        /// </summary>
        public Vector3 LocalPosition
        {
            get { return itemDataText.Position; }
            set {
                // Stores the value in the data first, so it is kept even without a holder, then
                // applies it to TransModel when one exists.
                itemDataText.Position = value;
                if (TransModel != null) { TransModel.localPosition = value; } }
        }
        /// <summary>
        ///世界坐标
        /// </summary>
        public Vector3 Position
        {
            // With a holder this is the world position; without one it falls back to the stored
            // local position.
            get { if (TransModel != null) return TransModel.position; return LocalPosition; }
            set
            {
                // With no TransModel the setter does nothing. With one, Unity converts the world
                // value to a local one, which is saved through LocalPosition and assigned back to
                // the transform.
                if (TransModel != null) { TransModel.position = value; LocalPosition = TransModel.localPosition; } }
        }
        /// <summary>
        /// 局部角度
        /// </summary>
        public Vector3 LocalRotation
        {
            get { return itemDataText.Rotation; }
            set {
                itemDataText.Rotation = value;
                // Stored as Euler angles in degrees and applied as localEulerAngles, the same form
                // that ParseTo turns into a rotation with Quaternion.Euler.
                if (TransModel != null) { TransModel.localEulerAngles = value; } }
        }
        /// <summary>
        /// 局部缩放
        /// </summary>
        public Vector3 LocalScale
        {
            get { return itemDataText.Scale; }
            set {
                itemDataText.Scale = value;
                // Like LocalPosition, the data keeps the value even when no holder exists yet.
                if (TransModel != null) { TransModel.localScale = value; } }
        }
        /// <summary>
        /// 文本动作使用
        /// </summary>
        protected Transform transModel = null;
        /// <summary>
        /// Assigning only stores the reference and does not apply the stored position, rotation or
        /// scale, so ParseTo sets them right after assigning. GetTextObject and UpdateText both
        /// need it to be non-null.
        /// </summary>
        public Transform TransModel
        {
            get { return transModel; }
            set { transModel = value; }
        }

        /// <summary>
        /// 段落对齐方式
        /// </summary>
        public Justify FontAlign
        {
            get { return itemDataText.ParagraphExtend.justify; }
            set { 
                // Writes the item-level justify, which ReplaceText copies into the paragraphs it
                // creates, and then every existing paragraph, so old and new paragraphs end up
                // aligned the same. The getter reads only the item-level value, so a paragraph
                // changed directly can differ from it.
                itemDataText.ParagraphExtend.justify = value;
                for (int i = 0; i < ParagraphInfo.Count; i++)
                {
                    ParagraphInfo[i].paragraphExtend.justify = value;
                }
            }
        }

        /// <summary>
        /// 文本垂直对齐方式
        /// </summary>
        public VerticalAlign VerticalAlign
        {
            get { return itemDataText.VerticalAlign; }
            set { itemDataText.VerticalAlign = value; }
        }
        /// <summary>
        /// 文本编号类型
        /// </summary>
        public TextNumberType NumberType
        {
            get { return itemDataText.ParagraphExtend.numberType; }
            // Changes only the item-level number type; ReplaceText still sets every paragraph it
            // builds to TextNumberType.None.
            set { itemDataText.ParagraphExtend.numberType = value; }
        }

        /// <summary>
        /// 最大宽度
        /// </summary>
        public float MaxWidth
        {
            get { return itemDataText.MaxWidth; }
            set { itemDataText.MaxWidth = value;
                // Also updates the live TextObjectInfo if there is one, without rebuilding it; the
                // data keeps the value either way.
                TextObjectInfo textObjectInfo = GetTextObject();
                if (textObjectInfo != null)
                {
                    textObjectInfo.maxWidth = value;
                }
            }
        }

        /// <summary>
        /// 文本
        /// </summary>
        public string Text
        {
            get { return itemDataText.Text; }
            // Stores the string only and leaves ParagraphInfo as it was, so use ReplaceText when
            // the characters and paragraphs must follow the new text.
            set { itemDataText.Text = value; }
        }
        /// <summary>
        /// 文本富文本信息，整条文字，一层链接管理index按照总文字计算。
        ///  多层链接:index如果取父链接设置则需要将字符index都加在一起，如果取子链接设置只取本层的index。
        /// </summary>
        public IRichInfo RichInfo
        {
            get { return itemDataText.RichInfo; }
            set { itemDataText.RichInfo = value; }
        }
        /// <summary>
        /// 文本字体外层封装名称，用于前端显示使用
        /// </summary>
        public string FontFamilyName
        {
            get { return itemDataText.RichInfo.fontFamilyName; }
            // Writes the item-level RichInfo only; the per-character richInfo entries in
            // ParagraphInfo are not walked here.
            set { itemDataText.RichInfo.fontFamilyName = value;}
        }
        /// <summary>
        /// 文本字体大小(以em为单位)
        /// </summary>
        public float FontSize
        {
            get { return itemDataText.RichInfo.size; }
            set { itemDataText.RichInfo.size = value;}
        }
        /// <summary>
        /// 文本颜色
        /// </summary>
        public Color32 TextColor
        {
            get { return itemDataText.RichInfo.color; }
            // Sets both color and textFilling.color so the two stay matched; textFilling must be
            // non-null here.
            set { itemDataText.RichInfo.color = value; itemDataText.RichInfo.textFilling.color = value;}
        }
        /// <summary>
        /// 背景颜色。
        /// </summary>
        public Color32 BackColor
        {
            get { return itemDataText.BackColor; }
            set { itemDataText.BackColor = value;
                // Pushed straight to the live TextObjectInfo as well, with no rebuild.
                TextObjectInfo textObjectInfo = GetTextObject();
                if (textObjectInfo != null)
                {
                    textObjectInfo.backColor = value;
                }
            }
        }
        /// <summary>
        /// 是否包含背景颜色
        /// </summary>
        public bool HasBackColor
        {
            get { return itemDataText.HasBackColor; }
            set
            {
                // Same pattern as BackColor: the data first, then the live TextObjectInfo if one
                // is found.
                itemDataText.HasBackColor = value; 
                TextObjectInfo textObjectInfo = GetTextObject();
                if (textObjectInfo != null)
                {
                    textObjectInfo.hasBackColor = value;
                }
            }
        }

        /// <summary>
        /// 文本背景类型
        /// </summary>
        public ItemTextBackImageType BackgroundImageType
        {
            get { return itemDataText.BackgroundImageType; }
            // Data only; the value takes effect when UpdateText or ParseTo builds the object from
            // GetTextInfo.
            set { itemDataText.BackgroundImageType = value;}
        }

        /// <summary>
        /// 文字间距(以em为单位)
        /// </summary>
        public float CharacterSpacing
        {
            get { return itemDataText.RichInfo.characterSpacing; }
            set { itemDataText.RichInfo.characterSpacing = value;}
        }
        /// <summary>
        /// 行间距
        /// </summary>
        public float LineSpacing
        {
            get { return itemDataText.ParagraphExtend.lineSpacing; }
            // Item-level only. Unlike FontAlign, existing paragraphs keep their own lineSpacing;
            // only paragraphs built later by ReplaceText copy this value.
            set { itemDataText.ParagraphExtend.lineSpacing = value;}
        }
        /// <summary>
        /// 段落扩展类
        /// </summary>
        public IParagraphExtend ParagraphExtend
        {
            get { return itemDataText.ParagraphExtend; }
            // Replacing the object means FontAlign, NumberType, LineSpacing and the paragraph
            // spacing properties all use the new one from then on.
            set { itemDataText.ParagraphExtend = value;}
        }
        /// <summary>
        /// 段前行间距
        /// </summary>
        public float BeforeParagraphLineSpacing
        {
            get { return itemDataText.ParagraphExtend.beforeParagraphLineSpacing; }
            set { itemDataText.ParagraphExtend.beforeParagraphLineSpacing = value;}
        }
        /// <summary>
        /// 段后行间距
        /// </summary>
        public float AfterParagraphLineSpacing
        {
            get { return itemDataText.ParagraphExtend.afterParagraphLineSpacing; }
            set { itemDataText.ParagraphExtend.afterParagraphLineSpacing = value;}
        }

        /// <summary>
        /// 文本Z坐标位置
        /// </summary>
        public float Depth
        {
            get { return itemDataText.Depth; }
            set
            {
                // Sets both the item depth and the item-level RichInfo depth. UpdateText later
                // overwrites the item depth with GetTextMaxDepth, and ParseTo sets this property
                // from the built object's depth.
                itemDataText.Depth = value;
                itemDataText.RichInfo.depth = value;  
            }
        }
        /// <summary>
        /// 艺术字类型
        /// </summary>
        public WordArtType WordArtType
        {
            get { return itemDataText.RichInfo.wordArtType; }
            set { itemDataText.RichInfo.wordArtType = value; }
        }

        /// <summary>
        /// 文本是否竖排
        /// </summary>
        [Obsolete("请使用TextDirection来替代")]
        public bool VerticalLayout
        {
            // True only for TextDirection.Vertical; setting false always selects Horizontal.
            get { return TextDirection == TextDirection.Vertical; }
            set
            {
                if (value)
                {
                    TextDirection = TextDirection.Vertical;
                } else
                {
                    TextDirection = TextDirection.Horizontal;
                }
            }
        }

        /// <summary>
        /// 文本方向
        /// </summary>
        public TextDirection TextDirection
        {
            get { return itemDataText.TextDirection; }
            set
            {
                itemDataText.TextDirection = value;
            }
        }

        /// <summary>
        /// 文本相对背景位置
        /// </summary>
        public Vector3 TextLocalPosition
        {
            // Uses the same stored field as LocalPosition, but the setter does not touch
            // TransModel.
            get { return itemDataText.Position; }
            set { itemDataText.Position = value; }
        }

        /// <summary>
        /// 文本边缘距母框水平、垂直距离
        /// </summary>
        public IPadding Padding
        {
            get { return itemDataText.Padding; }
            set { itemDataText.Padding = value; }
        }

        /// <summary>
        /// 文本是否包含边缘间距
        /// </summary>
        public bool HasHorizontalPadding
        {
            get { return itemDataText.Padding.hasHorizontalPadding; }
            set { itemDataText.Padding.hasHorizontalPadding = value;}
        }
        /// <summary>
        /// 文本是否包含边缘间距
        /// </summary>
        public bool HasVerticalPadding
        {
            get { return itemDataText.Padding.hasVerticalPadding; }
            set { itemDataText.Padding.hasVerticalPadding = value; }
        }

        /// <summary>
        /// 文本边缘间距宽度
        /// </summary>
        public float HorizontalPaddingWidth
        {
            get { return itemDataText.Padding.Horizontal; }
            // Splits the width evenly: 10 gives left 5 and right 5. The getter returns
            // Padding.Horizontal rather than adding left and right itself. Padding must be
            // non-null.
            set { itemDataText.Padding.left = itemDataText.Padding.right = value*0.5f; }

        }
        /// <summary>
        /// 文本边缘间距宽度
        /// </summary>
        public float VerticalPaddingWidth
        {
            get { return itemDataText.Padding.Vertical; }
            // Same split as HorizontalPaddingWidth: 8 gives top 4 and bottom 4.
            set { itemDataText.Padding.top = itemDataText.Padding.bottom = value*0.5f; }
        }

        /// <summary>
        /// 文本段落信息
        /// </summary>
        public List<IParagraph> ParagraphInfo
        {
           get { return itemDataText.ParagraphInfo; }
            set { itemDataText.ParagraphInfo = value; }
        }

        /// <summary>
        ///文字背景信息
        /// </summary>
        public ITextBackImageModel BackImageData
        {
            get { return itemDataText.BackImageData; }
            set { itemDataText.BackImageData = value; }
        }
      
        public TextAdaption TextAdaption
        {
            // UpdateText calls AdjustBorder only when adjustToBorder is true and this value is not
            // TextAdaption.NoAdaption.
            get { return itemDataText.TextAdaption; }
            set { itemDataText.TextAdaption = value; }
        }

        /// <summary>
        /// 最小宽高
        /// </summary>
        public Vector2 MinSize
        {
            // Changing MinSize does not re-clamp the current Width and Height; the clamp applies
            // on their next assignment.
            get { return itemDataText.MinSize; }
            set { itemDataText.MinSize = value; }
        }

        public int ColumnCount
        {
            get { return itemDataText.ColumnCount; }
            set { itemDataText.ColumnCount = value; }
        }

        public float ColumnInterval
        {
            get { return itemDataText.ColumnInterval; }
            set { itemDataText.ColumnInterval = value; }
        }
        /// <summary>
        /// 是否行无限宽
        /// </summary>
        public bool IsInfinityLineWidth
        {
            get { return itemDataText.IsInfinityLineWidth; }
            set
            {
                // Same pattern as MaxWidth: the data, plus the live TextObjectInfo when present.
                itemDataText.IsInfinityLineWidth = value;
                TextObjectInfo textObjectInfo = GetTextObject();
                if (textObjectInfo != null)
                {
                    textObjectInfo.isInfinityLineWidth = value;
                }
            }
        }

        /// <summary>
        /// 整篇文字宽度度
        /// </summary>
        public float Width
        {
            get { return itemDataText.Width; }
            set
            {
                // Values below MinSize.x are raised to it: with MinSize.x at 50, setting 30 stores
                // 50. The clamped value also goes to the live TextObjectInfo.
                if (value < MinSize.x)
                {
                    value = MinSize.x;
                }
                itemDataText.Width = value;
                TextObjectInfo textObjectInfo = GetTextObject();
                if (textObjectInfo != null)
                {
                    textObjectInfo.width = value;
                }
            }
        }
        /// <summary>
        /// 整篇文字高度
        /// </summary>
        public float Height
        {
            get { return itemDataText.Height; }
            set
            {
                // Clamped to MinSize.y like Width (20 with MinSize.y at 40 stores 40), but unlike
                // Width it is not pushed to a TextObjectInfo.
                if (value < MinSize.y)
                {
                    value = MinSize.y;
                }
                itemDataText.Height = value;
            }
        }

        #endregion

        #region 构造函数

        public ItemText()
        {
            // The ItemDataText constructor already supplies Padding, ParagraphExtend and an empty
            // paragraph list; RichInfo is set here to a fresh instance with default values.
            itemDataText = new ItemDataText();
            itemDataText.RichInfo = new RichInfo();
            itemDataText.RichInfo.SetDefautValue();

        }

        public ItemText(IItemDataText data)
        {
            // Keeps the given object as is, with no null check. Nearly every property dereferences
            // it, and many also need its RichInfo, ParagraphExtend and Padding to be non-null.
            itemDataText = data;
        }
        #endregion

        public TextObjectInfo GetTextObject()
        {
            if (transModel != null)
            {
                // GetComponentInChildren searches the holder and its children and returns only
                // components on active GameObjects, so this is null before ParseTo or while the
                // text object is inactive.
                return transModel.GetComponentInChildren<TextObjectInfo>();
            }
            return null;
        }

        /// <summary>
        /// 获取数据类
        /// </summary>
        /// <returns></returns>
        public IItemDataText GetItemDataText()
        {
            // Returns the same object the wrapper uses, so changes made through it show up in
            // these properties at once.
            return itemDataText;
        }
        public TextInfo GetTextInfo()
        {
            // Gathers the current property values into one TextInfo for FlyingText.GetObject.
            // localPosition is the holder's actual local position, or zero when there is no
            // holder. Rotation, scale and depth are not included.
            return new TextInfo()
            {
                text = Text,
                richInfo = RichInfo,
                backColor = BackColor,
                hasBackColor = HasBackColor,
                textWidth = Width,
                textHeight = Height,
                textDirection = TextDirection,
                padding = Padding,
                paragraphInfo = ParagraphInfo,
                paragraphExtend = ParagraphExtend,
                verticalAlign = VerticalAlign,
                maxWidth = MaxWidth,
                textAdaption = TextAdaption,
                minSize = MinSize,
                columnCount = ColumnCount,
                columnInterval = ColumnInterval,
                backImageData = BackImageData,
                backgroundImageType = BackgroundImageType,
                isInfinityLineWidth = IsInfinityLineWidth,
                localPosition = (TransModel == null) ? Vector3.zero : TransModel.localPosition,
            };
        }

        public void SetTextInfo(TextInfo textInfo)
        {
            // CopyFrom does not copy width or height, so they are set afterwards through Width and
            // Height. Running CopyFrom first means they are clamped to the MinSize taken from
            // textInfo.
            itemDataText.CopyFrom(textInfo);
            Width = textInfo.textWidth;
            Height = textInfo.textHeight;
        }

        public Transform ParseTo(Transform parent)
        {
            // Creates a new holder under parent; passing false to SetParent keeps its identity
            // transform as the local one, and the stored position, rotation and scale are then
            // applied.
            var gameObject = new GameObject();
            TransModel = gameObject.transform;
            TransModel.SetParent(parent, false);
            transModel.localPosition = itemDataText.Position;
            transModel.localRotation = Quaternion.Euler(itemDataText.Rotation);
            transModel.localScale = itemDataText.Scale;
            // Passes null as the existing object, where UpdateText passes the current one.
            var textObject = FlyingText.GetObject(null,null,GetTextInfo(),false);
            // If no object comes back, the holder stays empty and is still returned, and width,
            // height and depth keep their old values.
            if (textObject != null)
            {
                // Parented with worldPositionStays false, so the text object's own local transform
                // is kept under the holder.
                textObject.transform.SetParent(TransModel, false);
                var info = textObject.GetComponent<TextObjectInfo>();
                // Reapplies the same stored values as above, this time read through the
                // properties.
                TransModel.localPosition = LocalPosition;
                TransModel.localRotation = Quaternion.Euler(LocalRotation);
                TransModel.localScale = LocalScale;
                // Moves the text object's BoxColliders onto the holder.
                CopyTextObjectCollider(textObject);
                // Reads back the built object's size. Depth also rewrites the item-level RichInfo
                // depth, and Width and Height go through the MinSize clamp.
                Depth = info.depth;
                Width = info.width;
                Height = info.height;
            }
            return TransModel;
        }

        public void ReplaceText(string replaceText)
        {
            // Rebuilds the data first. If no holder exists, UpdateText only logs a warning and the
            // new data stays in place.
            ReplaceText(replaceText, itemDataText);
            UpdateText();
        }

        public void UpdateText(bool noAttributeChange = false, bool adjustToBorder=false)
        {
            // Without ParseTo there is no object to rebuild.
            if (transModel == null)
            {
                Log.LogWarning("Text is not initialized.");
                return;
            }
            TextObjectInfo textObjectInfo = TransModel.GetComponentInChildren<TextObjectInfo>();
            // Measured from the current object before the rebuild; AdjustBorder may change it
            // through ref.
            Vector3 fontScale = FlyingText3DInput.GetTextSize(textObjectInfo, TransModel);
            var textInfo = GetTextInfo();
            // Hands the existing text object to GetObject, which requires a TextObjectInfo under
            // the holder; noAttributeChange is passed straight through.
            GameObject textObjectGo = FlyingText.GetObject(TransModel.GetComponentInChildren<TextObjectInfo>().gameObject,null,textInfo,noAttributeChange);
            // When GetObject returns null, textObjectInfo stays the one found before the rebuild.
            if (textObjectGo != null)
            {
                textObjectGo.transform.SetParent(transModel, false);
                textObjectInfo = textObjectGo.GetComponent<TextObjectInfo>();
                CopyTextObjectCollider(textObjectGo);
            }

            // Border adjustment runs only on request and when adaption is enabled.
            if (adjustToBorder && TextAdaption!=TextAdaption.NoAdaption)
            {
                FlyingText3DInput.AdjustBorder(textObjectInfo, TransModel, ref fontScale);
            }
                    
            // Width and Height pass through the MinSize clamp. Depth is written to the data
            // directly, so the item-level RichInfo depth is not overwritten with the largest
            // character depth.
            Width = textObjectInfo.width;
            Height = textObjectInfo.height;
            itemDataText.Depth = GetTextMaxDepth();

            // Frees assets that are no longer referenced; Unity runs this asynchronously, and the
            // returned operation is not awaited.
            Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// Pairs the text object's BoxColliders with the holder's by position: the i-th holder
        /// collider is reused or a new one is added, its center and size are copied, and the source
        /// is destroyed. With 3 colliders on the text and 1 on the holder, one is reused and two
        /// are added. Holder colliders beyond the source count stay untouched. Object.Destroy
        /// removes the sources at the end of the frame, not at once.
        /// </summary>
        private void CopyTextObjectCollider(GameObject textObject)
        {
            BoxCollider[] colliders = textObject.GetComponents<BoxCollider>() ;
            BoxCollider[] parentCollider = TransModel.gameObject.GetComponents<BoxCollider>();
            for (int i = 0; i < colliders.Length; i++)
            {
                BoxCollider collider;
                if (i < parentCollider.Length)
                {
                    collider = parentCollider[i];
                } else
                {
                    collider = TransModel.gameObject.AddComponent<BoxCollider>();
                }
                collider.center = colliders[i].center;
                collider.size = colliders[i].size;
                UnityEngine.Object.Destroy(colliders[i]);

            }
        }

        /// <summary>
        /// 替换文字
        /// </summary>
        /// <param name="replaceText">需要替换的文字</param>
        /// <param name="itemDataText">当前文字的数据类</param>
        public static void ReplaceText(string replaceText, IItemDataText itemDataText)
        {
            // Decodes user tags in the input and parses the result into the list of character
            // infos used below.
            var newText = AnalysisUtility.ParseText(CmdRichText.DeEncodeUserTag(replaceText));
            // The check is on the raw input. Only when it has neither U+0002 nor U+0003 does every
            // parsed character take the item-level RichInfo; otherwise the richInfo from parsing
            // is kept.
            if (!(replaceText.Contains('\u0002'.ToString()) || replaceText.Contains('\u0003'.ToString())))
            {
                for (int i = 0; i < newText.Count; i++)
                {
                    newText[i].richInfo = itemDataText.RichInfo;
                }
            }

            // Groups the characters into paragraphs. Each group becomes a new Paragraph, so any
            // per-paragraph settings of the old list are dropped.
            var newParagraphInfos = ParagraphHelper.SplitParagraph(newText);
            var newParagraph = new List<IParagraph>(newParagraphInfos.Count);

            for (int i = 0; i < newParagraphInfos.Count; i++)
            {
                Paragraph paragraph = new Paragraph();
                // Indices run 0, 1, 2 in list order. justify and lineSpacing come from the
                // item-level settings, numbering is forced to None, and the characters go in at
                // position 0 of the empty paragraph.
                paragraph.index = i;
                paragraph.justify = itemDataText.ParagraphExtend.justify;
                paragraph.lineSpacing = itemDataText.ParagraphExtend.lineSpacing;
                paragraph.textNumberInfo.NumberType = TextNumberType.None;
                paragraph.InsertCharInfo(newParagraphInfos[i], 0);
                newParagraph.Add(paragraph);
            }

            // Text is rebuilt from the parsed characters rather than from replaceText, so it
            // matches the characters actually stored.
            var builder = new StringBuilder();

            for (int i = 0; i < newText.Count; i++)
            {
                builder.Append(newText[i].charStr);
            }
            itemDataText.Text = builder.ToString();
            itemDataText.ParagraphInfo = newParagraph;
        }

        /// <summary>
        /// Returns the largest character depth, a word art character counting 2.6 deeper: word art
        /// at depth 1 gives 3.6, and a plain 2 after it leaves 3.6. No characters gives 0.
        /// </summary>
        private float GetTextMaxDepth()
        {
            // Starting at 0 means negative depths never win: if every character is at -1, the
            // result is still 0.
            float maxDepth = 0.0f;
            IParagraph tempParagraph = null;
            ICharInfo tempCharInfo = null;
            for (int i = 0; i < ParagraphInfo.Count; i++)
            {
                tempParagraph = ParagraphInfo[i];
                for (int j = 0; j < tempParagraph.charInfos.Count; j++)
                {
                    tempCharInfo = tempParagraph.charInfos[j];
                    // Every character needs a non-null richInfo here.
                    float depth = tempCharInfo.richInfo.depth;
                    if (tempCharInfo.richInfo.wordArtType != WordArtType.None)
                    {
                        depth += 2.6f;
                    }
                    if (depth > maxDepth)
                    {
                        maxDepth = depth;
                    }
                }
            }

            return maxDepth;
        }

    }
}
