/*
 * Lays out an Attribute's rich text as positioned lines and characters for 3D text. Conversion
 * drives the flow. ReadTextAttribute builds paragraphs through AssembleParagraphs and makes a
 * WordInfo with glyph and scale for each kept character. ReadParagraph cuts each paragraph's words
 * into LineInfo objects through ReadLine and the direction-specific Read*Word checks.
 * CalcRowCountInColumn spreads those lines over columns, and MakeSureWordPosition places each line
 * and its characters. The Attribute, passed by ref, is the only shared state: lineInfos,
 * paragraphInfo, columnLines, realWidth and realHeight are written into it, and with
 * auto-adjusting borders textWidth and textHeight too.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// Holds only static methods and keeps no state of its own; everything read or written lives on
    /// the Attribute, ITextInfo, paragraph, line and word objects handed in.
    /// </summary>
    public class TextDataConversionUtility
    {
        /// <summary>
        /// The text argument is ignored; the forwarded overload reads the characters from
        /// attribute.text and attribute.paragraphInfo instead.
        /// </summary>
        [System.Obsolete("Please use Conversion(ref Attribute attribute) replace.")]
        public static void Conversion(string text,ref Attribute attribute)
        {
            Conversion(ref attribute);
        }

        /// <summary>
        /// Rebuilds the whole layout of attribute in place. The steps run in a fixed order: clamp
        /// sizes, make words, break them into lines, split lines into columns, place each line,
        /// measure the real extent, optionally grow the text box, and finally shift lines for
        /// centered vertical alignment. Each step reads what the one before it wrote into
        /// attribute, so reordering them leaves later steps working on stale or empty data.
        /// </summary>
        public static void Conversion(ref Attribute attribute)
        {
            // Size stays at 0.001 or more so later scale factors (size divided by unitsPerEM)
            // never collapse to zero; depth, box width and box height are kept at 0 or more. For
            // example, a size of -5 becomes 0.001 and a width of -3 becomes 0.
            attribute.richInfo.size = ClampFloatValue(attribute.richInfo.size, 0.001f);
            attribute.richInfo.depth = ClampFloatValue(attribute.richInfo.depth, 0);
            attribute.textWidth = ClampFloatValue(attribute.textWidth, 0);
            attribute.textHeight = ClampFloatValue(attribute.textHeight, 0);
         
            // A fresh list on every call, because ReadParagraph only appends to it; reusing the
            // old list would stack a second copy of every line on top of the first.
            attribute.lineInfos = new List<LineInfo>();

            // ReadTextAttribute runs first, as the argument, so the paragraphs and the flat word
            // list exist before ReadParagraph slices that list paragraph by paragraph.
            ReadParagraph(ref attribute, ReadTextAttribute(ref attribute));

            // Space available in the direction lines stack: box height minus vertical padding for
            // horizontal text, and box width minus horizontal padding when the direction is
            // vertical, since there lines stack sideways. For example, a textHeight of 100 with
            // vertical padding 10 gives 90.
            float height = attribute.textHeight - attribute.padding.Vertical;
            if (FlyingText.IsVertical(attribute.textDirection))
            {
                height = attribute.textWidth - attribute.padding.Horizontal;
            }
            List<int> ColumnLines;
            float realSize;
            // 计算行数
            CalcRowCountInColumn(ref attribute, height, out ColumnLines, out realSize);
            // Stored before the placement loop because CalcBothEndColumnLineRealWidth, called
            // after the loop, reads attribute.columnLines to tell the first and last column apart.
            attribute.columnLines = ColumnLines;

            // prevInfo is null for the first line of every column; the column-break check at the
            // end of the loop resets it so the next column starts again from its top edge.
            LineInfo prevInfo = null;
            float prevLinePositionYOffset = 0;
            float prevLinePositionY = 0;
            int lineCountInColumn = 0;
            int columnCount = 0;
            float columnPositionOffset = 0;
            // Full row length from GetRowWidth, used only by Rotate270 to mirror the column offset
            // from the far end of the row.
            float textWidth = GetRowWidth(ref attribute);
            for (int i = 0; i < attribute.lineInfos.Count; i++)
            {
                LineInfo currentInfo = attribute.lineInfos[i];
                currentInfo.positionX = 0;
                currentInfo.positionY = 0;
                currentInfo.index = i;
                // The column index is set before the counter can move at the end of this
                // iteration, so the line that closes a column still belongs to that column.
                currentInfo.columnIndex = columnCount;

                float linePositionX = 0;
                switch (attribute.textDirection)
                {
                    case TextDirection.Horizontal:                     
                        break;
                    case TextDirection.Vertical:
                    case TextDirection.Rotate90:
                    case TextDirection.Accumulation:
                        // In Vertical, Rotate90 and Accumulation the first line of a column starts
                        // at the far edge (realSize when the border auto-adjusts, otherwise the
                        // available height) and each later line continues from the previous line's
                        // X. With height 90 and line heights 12, lines land at 78, 66, 54 and so
                        // on.
                        linePositionX = prevInfo == null ? (attribute.isAutoAdjustBorder ? realSize : height) : prevInfo.positionX;
                        break;
                    case TextDirection.Rotate270:                    
                        // Rotate270 starts each column at 0 and moves the other way, so its first
                        // line needs no far-edge start.
                        linePositionX = prevInfo == null ? 0 : prevInfo.positionX;
                        break;
                }
                float linePositionY = prevInfo == null ? 0 : prevInfo.positionY;
                float lineColumnOffset = columnPositionOffset;
                // Distance from the baseline down to the bottom of the tallest character's font
                // box. Because yMin is negative when the box reaches below the baseline, negating
                // it gives a positive offset; a yMin of -3 gives 3.
                float linePositionYOffset = -currentInfo.maxLineHeightChar.rectFont.yMin;
                // The tallest character's own font is looked up so the line's natural height can
                // be measured without line spacing or paragraph spacing.
                SharpFontInfo thisFont = FlyingText.GetFont(currentInfo.maxLineHeightChar.fontFamilyName, true);
                float tempLineHeight = 0;
                switch (currentInfo.maxLineHeightChar.charType)
                {
                    case CharType.Char:         
                        // Natural line height of a text character: the font's lineHeight in font
                        // units scaled to the character size. With lineHeight 1200, unitsPerEM
                        // 1000 and size 10 this is 1200 × 0.01 = 12.
                        tempLineHeight = thisFont.lineHeight * (1f / thisFont.unitsPerEM * currentInfo.maxLineHeightChar.size);
                        break;
                    case CharType.Formula:
                    case CharType.Emoji:
                        // Formulas and emoji already carry a pixel height from CalcWordRect, so it
                        // is used as is.
                        tempLineHeight = currentInfo.maxLineHeightChar.height;
                        break;
                        
                }
           
                // 竖版内文本基线向下的偏移量
                if (tempLineHeight < currentInfo.height)
                {
                    // 补足竖版文本向下偏移字体宽度
                    switch (attribute.textDirection)
                    {
                        case TextDirection.Horizontal:
                            {                            
                                // When spacing makes the line taller than its natural height, word
                                // meshes are moved in proportion to the extra space. With a line
                                // height of 15, natural height 12 and baseline offset 3, the shift
                                // is (15 - 12) × 3 / 12 = 0.75. Horizontal lines move along Y,
                                // Vertical and Rotate90 along +X, Rotate270 along -X, and
                                // Accumulation is left as is.
                                float extraOffsetX = (currentInfo.height - tempLineHeight) * linePositionYOffset / tempLineHeight;
                                for (int wIndex = 0; wIndex < currentInfo.wordInfos.Count; wIndex++)
                                {
                                    currentInfo.wordInfos[wIndex].meshOffset.y += extraOffsetX;
                                }
                            }
                            break;
                        case TextDirection.Vertical:
                        case TextDirection.Rotate90:
                            {
                                float extraOffsetX = (currentInfo.height - tempLineHeight) * linePositionYOffset/ tempLineHeight;
                                for (int wIndex = 0; wIndex < currentInfo.wordInfos.Count; wIndex++)
                                {
                                    currentInfo.wordInfos[wIndex].meshOffset.x += extraOffsetX;
                                }
                            }
                            break;
                        case TextDirection.Rotate270:
                            {
                                float extraOffsetX = (currentInfo.height - tempLineHeight) * linePositionYOffset / tempLineHeight ;
                                for (int wIndex = 0; wIndex < currentInfo.wordInfos.Count; wIndex++)
                                {
                                    currentInfo.wordInfos[wIndex].meshOffset.x -= extraOffsetX;
                                }
                            }
                            break;
                        case TextDirection.Accumulation:
                            break;
                    }
                }

                switch (attribute.textDirection)
                {
                    case TextDirection.Horizontal:                  
                        // Horizontal lines stack downward: start from the previous line's Y, drop
                        // by this line's height, then swap the previous line's descender offset
                        // for this one's. For a first line of height 12 with offset 3: 0 - 12 - 0
                        // + 3 = -9.
                        currentInfo.positionY = linePositionY - currentInfo.height - prevLinePositionYOffset + linePositionYOffset;
                        // The baseline handed to MakeSureWordPosition sits paddingBottom above the
                        // line's bottom, so after-paragraph spacing stays empty below the
                        // characters instead of pushing them down.
                        prevLinePositionY = currentInfo.positionY +currentInfo.paddingBottom;                  
                        break;
                    case TextDirection.Vertical:
                    case TextDirection.Rotate90:
                    case TextDirection.Accumulation:
                        // Each vertical line steps left by its height. Rotate270 steps right, see
                        // below.
                        currentInfo.positionX = linePositionX - currentInfo.height;
                        prevLinePositionY = currentInfo.positionX + currentInfo.paddingBottom;                       
                        break;
                    case TextDirection.Rotate270:                     
                        // Rotate270 lines advance in positive X, so each line starts where the
                        // previous one began plus that previous line's height; the first line of a
                        // column starts at 0.
                        currentInfo.positionX = linePositionX +(prevInfo == null? 0: prevInfo.height);
                        prevLinePositionY = currentInfo.positionX + currentInfo.paddingBottom;
                        // Rotate270 fills columns from the far end of the row, so the running
                        // column offset is mirrored against the full row width. With a row of 200
                        // and an offset of 45 this gives 155.
                        lineColumnOffset = textWidth - columnPositionOffset;
                        break;
                }

                // The line's own lineMaxWidth is the available length, so each line is justified
                // inside its column rather than across the whole row.
                MakeSureWordPosition(ref attribute, currentInfo, prevLinePositionY, lineColumnOffset, currentInfo.lineMaxWidth);
                currentInfo.currentLineMin = linePositionYOffset;
                prevLinePositionYOffset = linePositionYOffset;
                prevInfo = currentInfo;

                if (ColumnLines.Count > columnCount && ++lineCountInColumn == ColumnLines[columnCount])
                {
                    // Clearing prevInfo and the previous offset makes the next line start fresh at
                    // the column's top edge, as if it were the first line of the text.
                    prevInfo = null;
                    prevLinePositionYOffset = 0;
                    columnCount++;
                    lineCountInColumn = 0;
                    columnPositionOffset += currentInfo.lineMaxWidth + attribute.columnInterval;
                }
            }

            float firstColumnWidth, lastColumnWidth, totalColumnInterval;
            // Needs columnLines and every line's empty-space fields, all set by the loop above.
            CalcBothEndColumnLineRealWidth(ref attribute, out firstColumnWidth, out lastColumnWidth);
            totalColumnInterval = 0;
            if (ColumnLines.Count >= 2)
            {
                // With two or more columns, every column between the first and last counts as a
                // full lineMaxWidth, and each gap counts one columnInterval. With 3 columns,
                // lineMaxWidth 40 and interval 5, this is 1 × 40 + 2 × 5 = 50, and the total width
                // becomes first + 50 + last.
                totalColumnInterval = (ColumnLines.Count - 2) * GetLineMaxWidth(ref attribute) + (ColumnLines.Count - 1) * attribute.columnInterval;
            }
            float realRealWidth = firstColumnWidth + totalColumnInterval + lastColumnWidth;
            float _realWidth = 0;
            float _realHeight = 0;
            // realSize is the extent in the stacking direction and realRealWidth the extent along
            // the lines; vertical directions swap which of them is width and which is height.
            if (FlyingText.IsVertical(attribute.textDirection))
            {
                _realWidth = realSize;
                _realHeight = realRealWidth;
                attribute.realWidth = _realWidth;
                attribute.realHeight = _realHeight;
            }
            else
            {
                _realWidth = realRealWidth;
                _realHeight = realSize;
                attribute.realWidth = _realWidth;
                attribute.realHeight = _realHeight;
            }

            if (FlyingText.IsVertical(attribute.textDirection))
            {
                // With no lines the measured size is zero, so one line of the default font is
                // added to keep an empty box from shrinking to nothing.
                if (attribute.lineInfos.Count == 0)
                {
                    // The last argument tells GetLineHeight whether lineSpacing is an absolute
                    // value (FixedValue format) instead of a multiplier.
                    attribute.realWidth += FlyingText.GetLineHeight(attribute.richInfo.fontFamilyName, attribute.richInfo.size, attribute.paragraphExtend.lineSpacing, attribute.paragraphExtend.lineSpacingFormat == LineSpacingFormat.FixedValue);
                }

                // When the border auto-adjusts, the box grows to fit the text: the stacking
                // dimension always matches the content, and the line dimension changes only as the
                // branches below allow.
                if (attribute.isAutoAdjustBorder)
                {
                    float tempTextWidth;
                    if (attribute.lineInfos.Count > 0)
                    {
                        tempTextWidth = _realWidth;
                    }
                    else
                    {
                        // No lines at all, so the widest word stands in for the content size.
                        tempTextWidth = attribute.maxWordWidth;
                    }
                    // The box never ends up smaller than the measured size, which at this point
                    // already includes the one-line height added for empty text.
                    if (attribute.textWidth < attribute.realWidth)
                    {
                        tempTextWidth = attribute.realWidth;
                    }
                    tempTextWidth += attribute.padding.Horizontal;
                    attribute.textWidth = tempTextWidth;

                    // With unlimited line width the box's line-direction size follows the content
                    // exactly; otherwise it only grows, and only when adaption is on and the text
                    // does not fit.
                    if (attribute.isInfinityLineWidth)
                    {
                        attribute.textHeight = _realHeight + attribute.padding.Vertical;
                    }
                    else
                    {
                        float width = attribute.textHeight - attribute.padding.Vertical;
                        if (attribute.textAdaption != TextAdaption.NoAdaption && width < attribute.realHeight)
                        {
                            attribute.textHeight = attribute.realHeight + attribute.padding.Vertical;
                        }
                    }
                }

            }
            else
            {
                // Horizontal text also counts an empty string as empty, even if some line exists,
                // before adding one default line height.
                if (attribute.lineInfos.Count == 0 || string.IsNullOrEmpty(attribute.text))
                {
                    attribute.realHeight += FlyingText.GetLineHeight(attribute.richInfo.fontFamilyName, attribute.richInfo.size, attribute.paragraphExtend.lineSpacing, attribute.paragraphExtend.lineSpacingFormat == LineSpacingFormat.FixedValue);
                }

                // Same growth rules as the vertical branch above, with width and height swapped.
                if (attribute.isAutoAdjustBorder)
                {
                    float tempTextHeight;
                    if (attribute.lineInfos.Count > 0)
                    {
                        tempTextHeight = _realHeight;
                    }
                    else
                    {
                        tempTextHeight = attribute.maxWordHeight;
                    }
                    // If the current box height is smaller than the measured height, the measured
                    // height wins; padding is then added back on top.
                    if (attribute.textHeight < attribute.realHeight)
                    {
                        tempTextHeight = attribute.realHeight;
                    }
                    tempTextHeight += attribute.padding.Vertical;
                    attribute.textHeight = tempTextHeight;

                    if (attribute.isInfinityLineWidth)
                    {
                        attribute.textWidth = _realWidth + attribute.padding.Horizontal;
                    }
                    else
                    {
                        float width = attribute.textWidth - attribute.padding.Horizontal;
                        if (attribute.textAdaption != TextAdaption.NoAdaption && width < attribute.realWidth)
                        {
                            attribute.textWidth = attribute.realWidth + attribute.padding.Horizontal;
                        }
                    }
                }
            }

            // 垂直偏移文字
            if (attribute.verticalAlign == VerticalAlign.UpperCenter || attribute.verticalAlign == VerticalAlign.MiddleCenter || attribute.verticalAlign == VerticalAlign.LowerCenter)
            {
                // Centering only applies to the three Center alignments. The offset is half the
                // unused space along the lines. For horizontal text, a box width of 200 and a real
                // width of 150 give 25. Lines justified Left, None or Block move forward by that
                // amount, Right lines move back, and Center and Stretch lines are left where they
                // are. A non-positive offset changes nothing.
                switch (attribute.textDirection)
                {
                    case TextDirection.Horizontal:
                        {
                            float verticalOffset = (attribute.GetTextBoxWidth() - attribute.realWidth) * 0.5f;
                            if (verticalOffset > 0)
                            {
                                LineInfo lineInfo = null;
                                for (int i = 0; i < attribute.lineInfos.Count; i++)
                                {
                                    lineInfo = attribute.lineInfos[i];
                                    switch (lineInfo.justify)
                                    {
                                        case Justify.None:
                                        case Justify.Left:
                                        case Justify.Block:
                                            {
                                                lineInfo.positionX += verticalOffset;
                                                // lineLeftEmpty moves with the line so the
                                                // free-space figures stay true to the new position.
                                                lineInfo.lineLeftEmpty += verticalOffset;

                                                for (int j = 0; j < lineInfo.wordInfos.Count; j++)
                                                {
                                                    WordInfo wordInfo = lineInfo.wordInfos[j];
                                                    // Each word is moved along with its line, since word
                                                    // positions are absolute and not relative to the
                                                    // line.
                                                    wordInfo.positionX += verticalOffset;
                                                }
                                                break;
                                            }
                                        case Justify.Right:
                                            {
                                                lineInfo.positionX -= verticalOffset;
                                                lineInfo.lineLeftEmpty -= verticalOffset;

                                                for (int j = 0; j < lineInfo.wordInfos.Count; j++)
                                                {
                                                    WordInfo wordInfo = lineInfo.wordInfos[j];
                                                    wordInfo.positionX -= verticalOffset;
                                                }
                                                break;
                                            }
                                        case Justify.Center:
                                            break;
                                        case Justify.Stretch:
                                            break;
                                    }
                                }
                            }
                        }
                        break;
                    case TextDirection.Vertical:
                    case TextDirection.Rotate90:
                    case TextDirection.Accumulation:
                        {
                            // Vertical, Rotate90 and Accumulation lines run toward negative Y, so
                            // Left-type lines move by -offset and Right lines by +offset; the
                            // offset is half of box height minus real height.
                            float horOffset = (attribute.GetTextBoxHeight() - attribute.realHeight) * 0.5f;
                            if (horOffset > 0)
                            {
                                LineInfo lineInfo = null;
                                for (int i = 0; i < attribute.lineInfos.Count; i++)
                                {
                                    lineInfo = attribute.lineInfos[i];
                                    switch (lineInfo.justify)
                                    {
                                        case Justify.None:
                                        case Justify.Left:
                                        case Justify.Block:
                                            {
                                                lineInfo.positionY -= horOffset;
                                                lineInfo.lineLeftEmpty += horOffset;

                                                for (int j = 0; j < lineInfo.wordInfos.Count; j++)
                                                {
                                                    WordInfo wordInfo = lineInfo.wordInfos[j];
                                                    wordInfo.positionY -= horOffset;
                                                }
                                                break;
                                            }
                                        case Justify.Right:
                                            {
                                                lineInfo.positionY += horOffset;
                                                lineInfo.lineLeftEmpty -= horOffset;

                                                for (int j = 0; j < lineInfo.wordInfos.Count; j++)
                                                {
                                                    WordInfo wordInfo = lineInfo.wordInfos[j];
                                                    wordInfo.positionY += horOffset;
                                                }
                                                break;
                                            }
                                        case Justify.Center:
                                            break;
                                        case Justify.Stretch:
                                            break;
                                    }
                                }
                            }
                        }
                        break;
                    case TextDirection.Rotate270:
                        {
                            // Rotate270 lines run toward positive Y, so the signs flip compared
                            // with the other vertical directions.
                            float horOffset = (attribute.GetTextBoxHeight() - attribute.realHeight) * 0.5f;
                            if (horOffset > 0)
                            {
                                LineInfo lineInfo = null;
                                for (int i = 0; i < attribute.lineInfos.Count; i++)
                                {
                                    lineInfo = attribute.lineInfos[i];
                                    switch (lineInfo.justify)
                                    {
                                        case Justify.None:
                                        case Justify.Left:
                                        case Justify.Block:
                                            {
                                                lineInfo.positionY += horOffset;
                                                lineInfo.lineLeftEmpty += horOffset;

                                                for (int j = 0; j < lineInfo.wordInfos.Count; j++)
                                                {
                                                    WordInfo wordInfo = lineInfo.wordInfos[j];
                                                    wordInfo.positionY += horOffset;
                                                }
                                                break;
                                            }
                                        case Justify.Right:
                                            {
                                                lineInfo.positionY -= horOffset;
                                                lineInfo.lineLeftEmpty -= horOffset;

                                                for (int j = 0; j < lineInfo.wordInfos.Count; j++)
                                                {
                                                    WordInfo wordInfo = lineInfo.wordInfos[j];
                                                    wordInfo.positionY -= horOffset;
                                                }
                                                break;
                                            }
                                        case Justify.Center:
                                            break;
                                        case Justify.Stretch:
                                            break;
                                    }
                                }
                            }
                        }
                        break;
                }

            }
        }

        /// <summary>
        /// Turns each paragraph into lines. It takes that paragraph's words from the flat list,
        /// measures any list number, works out the first-line and later-line indents, calls
        /// ReadLine until the words run out, marks the first line with the number, adds paragraph
        /// spacing, and appends the lines to attribute.lineInfos.
        /// </summary>
        private static void ReadParagraph(ref Attribute attribute, List<WordInfo> wordList)
        {
            // Paragraphs already exist after ReadTextAttribute, so this call leaves them as they
            // are.
            AssembleParagraphs(ref attribute);

            int wordCount = 0;
            for (int i = 0; i < attribute.paragraphInfo.Count; i++)
            {
                IParagraph paragraph = attribute.paragraphInfo[i];

                // The slice relies on each paragraph's charCount matching the WordInfos that
                // ReadTextAttribute made for it, in order; List.GetRange throws if the range runs
                // past the list.
                List<WordInfo> wordInfoList = wordList.GetRange(wordCount, paragraph.charCount);
                List<LineInfo> lineInfoList = new List<LineInfo>();
                float numberWidth = 0;
                // For numbered paragraphs the number string is measured with the first word's
                // font, size and character spacing, so the text can be indented past it.
                if (paragraph.textNumberInfo.NumberType != TextNumberType.None)
                {
                    float thisNumberWidth = 0;
                    string numberStr = TextNumber.GetTextNumberString(paragraph.textNumberInfo.NumberType, paragraph.textNumberInfo.Number);
                    if (wordInfoList.Count > 0)
                    {
                        WordInfo numberWordInfo = wordInfoList[0];
                   
                        SharpFontInfo numberFontInfo = FlyingText.GetCanGenerateFont(numberWordInfo.character, numberWordInfo.fontFamilyName);
                        float spaceAdd = numberWordInfo.spaceAdd;
                        float spacePercent = numberWordInfo.spacePercent;

                        switch (attribute.textDirection)
                        {
                            case TextDirection.Horizontal:
                                for (int j = 0; j < numberStr.Length; j++)
                                {
                                    SharpFontGlyph glyphData;
                                    // The glyph is asked for with an edge when the word has depth,
                                    // and with no outline, the same way a plain character of that
                                    // word would be built.
                                    if (GetGlyphData(ref attribute, numberWordInfo.fontFamilyName, numberStr[j], !Mathf.Approximately(numberWordInfo.depth, 0), 0, numberWordInfo.wordArtGlyphType, out numberFontInfo, out glyphData))
                                    {
                                        float baseScale = 1f / numberFontInfo.unitsPerEM;
                                        float scaleFactorFromSize = baseScale * numberWordInfo.size;
                                        // Horizontal advance per glyph, the same formula
                                        // CalcWordRect uses for character width. With advanceX
                                        // 500, spaceAdd 0, unitsPerEM 1000, size 10 and
                                        // spacePercent 1, that is 500 × 0.01 = 5.
                                        thisNumberWidth += (glyphData.advanceX + spaceAdd / baseScale) * (scaleFactorFromSize * spacePercent);
                                    }
                                }
                                break;
                            case TextDirection.Vertical:
                                for (int j = 0; j < numberStr.Length; j++)
                                {
                                    SharpFontGlyph glyphData;
                                    if (GetGlyphData(ref attribute, numberWordInfo.fontFamilyName, numberStr[j], !Mathf.Approximately(numberWordInfo.depth, 0), 0, numberWordInfo.wordArtGlyphType, out numberFontInfo, out glyphData))
                                    {
                                        float baseScale = 1f / numberFontInfo.unitsPerEM;
                                        float scaleFactorFromSize = baseScale * numberWordInfo.size;
                                        // In Vertical text a non-ASCII number character takes a
                                        // full line height as its advance, while ASCII characters
                                        // keep their horizontal advance, matching how CalcWordRect
                                        // sizes them.
                                        float offsetWidth = (numberFontInfo.lineHeight + spaceAdd / baseScale) * (scaleFactorFromSize * spacePercent);
                                        if (FlyingText.IsInAscii(numberStr[j]))
                                        {
                                            offsetWidth = (glyphData.advanceX + spaceAdd / baseScale) * (scaleFactorFromSize * spacePercent);
                                        }
                                        thisNumberWidth += offsetWidth;
                                    }
                                }
                                break;
                            case TextDirection.Rotate90:
                            case TextDirection.Rotate270:
                                for (int j = 0; j < numberStr.Length; j++)
                                {
                                    SharpFontGlyph glyphData;
                                    if (GetGlyphData(ref attribute, numberWordInfo.fontFamilyName, numberStr[j], !Mathf.Approximately(numberWordInfo.depth, 0), 0, numberWordInfo.wordArtGlyphType, out numberFontInfo, out glyphData))
                                    {
                                        float baseScale = 1f / numberFontInfo.unitsPerEM;
                                        float scaleFactorFromSize = baseScale * numberWordInfo.size;
                                        thisNumberWidth += (glyphData.advanceX + spaceAdd / baseScale) * (scaleFactorFromSize * spacePercent);
                                    }
                                }
                                break;
                            case TextDirection.Accumulation:
                                for (int j = 0; j < numberStr.Length; j++)
                                {
                                    SharpFontGlyph glyphData;
                                    if (GetGlyphData(ref attribute, numberWordInfo.fontFamilyName, numberStr[j], !Mathf.Approximately(numberWordInfo.depth, 0), 0, numberWordInfo.wordArtGlyphType, out numberFontInfo, out glyphData))
                                    {
                                        float baseScale = 1f / numberFontInfo.unitsPerEM;
                                        float scaleFactorFromSize = baseScale * numberWordInfo.size;
                                        // Accumulation measures each number glyph by the font's
                                        // line height scaled by AccumulationScale, the same as its
                                        // character widths.
                                        thisNumberWidth += (numberFontInfo.lineHeight + spaceAdd / baseScale) * (scaleFactorFromSize * spacePercent) * FlyingText.AccumulationScale;
                                    }
                                }
                                break;
                        }

                        // numberWidth starts at 0, so this simply takes the measured width
                        // whenever it is positive.
                        if (thisNumberWidth > numberWidth)
                        {
                            numberWidth = thisNumberWidth;
                        }
                    }

                    if (wordInfoList.Count > 0)
                    {
                        WordInfo numberWordInfo = wordInfoList[0];
                        SharpFontInfo numberFontInfo = FlyingText.GetFont(numberWordInfo.fontFamilyName, true);
                        // Adds half the font's bounding-box width after the number as a gap before
                        // the text. With fontXMin -100, fontXMax 900 and scaleFactor 0.01, that
                        // adds 5.
                        numberWidth += (numberFontInfo.fontXMax - numberFontInfo.fontXMin) * numberWordInfo.scaleFactor * 0.5f;
                    }
                }

                // paddingLeft is the indent of every line after the first; linePaddingLeft, set
                // below, is the indent of the first line.
                float paddingLeft = paragraph.paragraphExtend.paddingLeft;
                float linePaddingLeft = paddingLeft;
                if (paragraph.paragraphExtend.specialFormatType == SpecialFormat.FirstLineIndent)
                {
                    // First-line indent: the first line is pushed in by the larger of the number
                    // width and the indent measurement. With paddingLeft 10, numberWidth 8 and
                    // measurement 20, the first line starts at 30 and later lines at 10.
                    linePaddingLeft += Mathf.Max(numberWidth, paragraph.paragraphExtend.measurementsValue);
                    paddingLeft = paragraph.paragraphExtend.paddingLeft;
                }
                else if (paragraph.paragraphExtend.specialFormatType == SpecialFormat.HangingIndent)
                {
                    if (paragraph.textNumberInfo.NumberType == TextNumberType.None)
                    {
                        // Hanging indent without a number: the first line is pulled back by the
                        // measurement but never below 0. With paddingLeft 10 and measurement 20,
                        // the first line starts at 0 and later lines at 10.
                        linePaddingLeft = paragraph.paragraphExtend.paddingLeft - paragraph.paragraphExtend.measurementsValue;
                        if (linePaddingLeft < 0)
                        {
                            linePaddingLeft = 0;
                        }
                        paddingLeft = paragraph.paragraphExtend.paddingLeft;
                    }
                    else
                    {
                        // Hanging indent with a number: the first line starts at the larger of the
                        // number width and the measurement, or at paddingLeft when that is
                        // positive and larger still.
                        linePaddingLeft = numberWidth > paragraph.paragraphExtend.measurementsValue ? numberWidth : paragraph.paragraphExtend.measurementsValue;
                        if (paragraph.paragraphExtend.paddingLeft > 0 && paddingLeft > linePaddingLeft)
                        {
                            linePaddingLeft = paddingLeft;
                        }
                    }
                }
                else
                {
                    // No special format: only the first line makes room for the number.
                    linePaddingLeft += numberWidth;
                }

                // All lines of the paragraph share this width, which GetLineMaxWidth takes from
                // the box size and column settings.
                float lineMaxWidth = GetLineMaxWidth(ref attribute);
                int lineStartIndex = 0;
                // Kept across ReadLine calls so that an English word pushed to a new line is not
                // measured and pushed again at the start of that line; without it, a word longer
                // than a full line would never be placed. Such a word is then read character by
                // character and may break inside itself.
                int prevEnglishWordStartIndex = -1;
                do
                {
                    LineInfo lineInfo;
                    bool hasNextLine;
                    // lineStartIndex is 0 only for the first call, so only the first line gets the
                    // first-line indent.
                    ReadLine(ref attribute, wordInfoList, lineStartIndex == 0 ? linePaddingLeft : paddingLeft, lineMaxWidth, paragraph.paragraphExtend.lineSpacing, paragraph.paragraphExtend.lineSpacingFormat == LineSpacingFormat.FixedValue, ref prevEnglishWordStartIndex, ref lineStartIndex, out lineInfo, out hasNextLine);
                    // Lines with no words, which can come from a paragraph holding nothing but
                    // skipped characters, are dropped.
                    if (lineInfo != null && lineInfo.wordInfos.Count > 0)
                    {
                        lineInfo.justify = paragraph.paragraphExtend.justify;
                        lineInfo.paragraphIndex = i;
                        lineInfoList.Add(lineInfo);
                    }
                    if (!hasNextLine)
                        break;
                } while (true);

                if (paragraph.textNumberInfo.NumberType != TextNumberType.None)
                {
                    string numberStr = TextNumber.GetTextNumberString(paragraph.textNumberInfo.NumberType, paragraph.textNumberInfo.Number);
                    for (int j = 0; j < lineInfoList.Count; j++)
                    {
                        // Only the paragraph's first line carries the number, and only when the
                        // number is to be shown; other lines are marked with no number type.
                        if (j == 0 && paragraph.textNumberInfo.IsShowNumber)
                        {
                            lineInfoList[j].numberType = paragraph.textNumberInfo.NumberType;
                            lineInfoList[j].textNumberStr = numberStr;
                            lineInfoList[j].textNumberWidth = numberWidth;
                            lineInfoList[j].isProjectNumber = paragraph.textNumberInfo.IsProjectNumberFunc();    
                        }
                        else
                        {
                            lineInfoList[j].numberType = TextNumberType.None;
                        }
                    }
                }

                // Space before a paragraph is added to the height of its first line and recorded
                // as paddingTop, except for the first paragraph. A spacing of 6 on a line of
                // height 12 gives 18.
                if (paragraph.paragraphExtend.beforeParagraphLineSpacing > 0)
                {
                    if (i != 0)
                    {
                        if (lineInfoList.Count > 0)
                        {
                            LineInfo line = lineInfoList[0];
                            line.height += paragraph.paragraphExtend.beforeParagraphLineSpacing;
                            line.paddingTop = paragraph.paragraphExtend.beforeParagraphLineSpacing;
                        }
                    }
                }

                // Space after a paragraph goes on its last line as height and paddingBottom,
                // except for the last paragraph; Conversion uses paddingBottom to keep characters
                // above that gap.
                if (paragraph.paragraphExtend.afterParagraphLineSpacing > 0)
                {
                    if (i != attribute.paragraphInfo.Count - 1)
                    {
                        if (lineInfoList.Count > 0)
                        {                      
                            LineInfo line = lineInfoList[lineInfoList.Count - 1];
                            line.height += paragraph.paragraphExtend.afterParagraphLineSpacing;
                            line.paddingBottom = paragraph.paragraphExtend.afterParagraphLineSpacing;
                        }
                    }
                }

                attribute.lineInfos.AddRange(lineInfoList);      

                // Moves the slice start past this paragraph's words so the next paragraph starts
                // at its own first word.
                wordCount += paragraph.charCount;
            }
        }
        /// <summary>
        /// Reads words starting at lineStartIndex until the line is full, a newline ends it, or the
        /// next English word would not fit. The result goes to lineInfo, lineStartIndex is left on
        /// the first word of the next line, and hasNextLine says whether any words remain. A word
        /// is never placed on two lines.
        /// </summary>
        private static void ReadLine(ref Attribute attribute, List<WordInfo> wordInfoList, float paddingLeft, float lineMaxWidth, float lineSpacing, bool fixedLineSpacing, ref int prevEnglishWordStartIndex, ref int lineStartIndex, out LineInfo lineInfo, out bool hasNextLine)
        {
            float lineWidth = 0;
            float lineHeight = 0;
            WordInfo warpChar = null;
            WordInfo maxLineHeightChar = null;
            List<WordInfo> WordInfos = new List<WordInfo>();
            // Counts accepted words; the Read*Word methods use it so the first word of a line sets
            // the line height even when it overflows.
            int _lineReadedWordCount = 0;
            // Width of spaces and overflow punctuation allowed to hang past the line end; it is
            // kept apart and never added to lineWidth.
            float overflowSpaceWidth = 0f;
            while (lineStartIndex < wordInfoList.Count)
            {
                WordInfo currentWordInfo = wordInfoList[lineStartIndex];
                SharpFontInfo thisFont = FlyingText.GetCanGenerateFont(currentWordInfo.character, currentWordInfo.fontFamilyName);
                // Null and carriage-return characters are skipped without joining the line.
                if (currentWordInfo.charType == CharType.Char && (currentWordInfo.character == '\0' || currentWordInfo.character == '\r'))
                {
                    lineStartIndex++;
                    continue;
                }
                // 判断换行符
                if (currentWordInfo.character == '\n')
                {
                    lineStartIndex++;
                    warpChar = currentWordInfo;
                    if (maxLineHeightChar == null)
                    {
                        maxLineHeightChar = currentWordInfo;
                    }
                    // The newline's own line height is kept for GetWrapHeight, which adds it below
                    // the last column when the text ends in a newline.
                    currentWordInfo.wordLineHeight = thisFont.lineHeight * currentWordInfo.scaleFactor * (attribute.textDirection == TextDirection.Accumulation ? FlyingText.AccumulationScale : 1f);
                    if (WordInfos.Count == 0)
                    {
                        // A line holding only a newline still gets a height: lineHeight ×
                        // lineSpacing × scaleFactor, for example 1200 × 1.5 × 0.01 = 18, so blank
                        // lines keep their space.
                        lineHeight = thisFont.lineHeight * lineSpacing * currentWordInfo.scaleFactor;
                        maxLineHeightChar = currentWordInfo;
                    }
                    WordInfos.Add(currentWordInfo);
                    _lineReadedWordCount++;
                    // The newline is included as the last word and lineStartIndex has already
                    // stepped past it, so the next line starts on the following character.
                    break;
                }
                else
                {
                    // Inside an English word that was already measured, nothing is checked until a
                    // non-English character clears the marker, so the next word gets measured.
                    if (prevEnglishWordStartIndex >= 0 && prevEnglishWordStartIndex < lineStartIndex)
                    {
                        if (!FlyingText.IsEnglishWord(currentWordInfo.character))
                        {
                            prevEnglishWordStartIndex = -1;
                        }
                    }
                    else if (prevEnglishWordStartIndex < 0 && !attribute.isInfinityLineWidth && currentWordInfo.charType == CharType.Char)
                    {
                        // Measures the whole run of English letters starting here and breaks
                        // before it if it would not fit the rest of the line. With lineWidth 80,
                        // an available 100 and a word of 30, the line breaks here. For a
                        // non-English character the measured width is 0, so the check only trips
                        // when the line is already over.
                        float wordWidth = GetEnglishPhraseWidth(ref attribute, wordInfoList, lineStartIndex);
                        if (lineWidth + wordWidth > lineMaxWidth - paddingLeft)
                        {
                            // Remembers where the pushed word starts so the next line does not
                            // measure it again.
                            prevEnglishWordStartIndex = lineStartIndex;
                           
                            // 换行处理
                            // 避免先出现逗号
                            if (_lineReadedWordCount > 0 && FlyingText.IsPhraseAdsorbent(currentWordInfo.character) && wordInfoList[lineStartIndex - 1].character != '-' && wordInfoList[lineStartIndex - 1].character != ' ')
                            {
                                lineStartIndex--;
                                lineWidth -= wordInfoList[lineStartIndex].width;
                                WordInfos.RemoveAt(WordInfos.Count - 1);
                            }
                            break;
                        }
                    }

                    // Each direction has its own Read*Word method; all four measure the word, test
                    // it against the available width and update line width, line height and the
                    // tallest character.
                    bool changeLine = false;
                    switch (attribute.textDirection)
                    {
                        case TextDirection.Horizontal:
                            if (ReadHorizontalWord(ref attribute, paddingLeft, lineMaxWidth, lineSpacing, fixedLineSpacing, currentWordInfo, thisFont, _lineReadedWordCount, ref lineWidth, ref lineHeight, ref maxLineHeightChar))
                            {
                                changeLine = true;
                            }
                            break;
                        case TextDirection.Vertical:
                            if (ReadVerticalWord(ref attribute, paddingLeft, lineMaxWidth, lineSpacing, fixedLineSpacing, currentWordInfo, thisFont, _lineReadedWordCount, ref lineWidth, ref lineHeight, ref maxLineHeightChar))
                            {
                                changeLine = true;
                            }
                            break;
                        case TextDirection.Rotate90:
                        case TextDirection.Rotate270:
                            if (ReadRotateWord(ref attribute, paddingLeft, lineMaxWidth, lineSpacing, fixedLineSpacing, currentWordInfo, thisFont, _lineReadedWordCount, ref lineWidth, ref lineHeight, ref maxLineHeightChar))
                            {
                                changeLine = true;
                            }
                            break;
                        case TextDirection.Accumulation:
                            if (ReadAccumulationWord(ref attribute, paddingLeft, lineMaxWidth, lineSpacing, fixedLineSpacing, currentWordInfo, thisFont, _lineReadedWordCount, ref lineWidth, ref lineHeight, ref maxLineHeightChar))
                            {
                                changeLine = true;
                            }
                            break;
                    }
                    if (changeLine)
                    {
                        // 空行不换行
                        if (WordInfos.Count == 0)
                        {
                            // A word that does not fit an empty line is placed alone anyway.
                            // Without this, a word wider than the line would never be consumed and
                            // ReadParagraph would keep asking for the same line.
                            lineWidth += currentWordInfo.width;
                            WordInfos.Add(currentWordInfo);
                            lineStartIndex++;
                            break;
                        }

                        // 空格溢出到本行统计
                        if (currentWordInfo.charType == CharType.Char && currentWordInfo.character == ' ')
                        {
                            // A space past the end stays on this line as overflow, so the next
                            // line does not begin with it; several spaces in a row may overflow.
                            overflowSpaceWidth += currentWordInfo.width;
                            _lineReadedWordCount++;
                            WordInfos.Add(currentWordInfo);
                        }
                        else if (currentWordInfo.charType == CharType.Char && FlyingText.IsOverflowOnce(currentWordInfo.character))
                        {
                            // Characters that may overflow once hang past the end only if nothing
                            // has overflowed yet; otherwise the line ends and the character starts
                            // the next one.
                            if (overflowSpaceWidth == 0)
                            {
                                overflowSpaceWidth += currentWordInfo.width;
                                _lineReadedWordCount++;
                                WordInfos.Add(currentWordInfo);
                            }
                            else
                            {
                                break;
                            }                        
                        }
                        else
                        {
                            // Any other character that does not fit ends the line; lineStartIndex
                            // stays on it so it starts the next line.
                            break;
                        }
                    }
                    else
                    {
                        _lineReadedWordCount++;
                        WordInfos.Add(currentWordInfo);
                    }
                }               
                // Every path that ends with break skips this increment. lineStartIndex then points
                // at the char that starts the next line. The empty-line case above increments it
                // itself.
                lineStartIndex++;
            }

            // A LineInfo is built even when no words were taken; ReadParagraph drops those.
            lineInfo = new LineInfo();
            lineInfo.width = lineWidth;
            lineInfo.height = lineHeight;
            lineInfo.overflowSpaceWidth = overflowSpaceWidth;
            lineInfo.warpChar = warpChar;
            lineInfo.wordInfos = WordInfos;
            lineInfo.maxLineHeightChar = maxLineHeightChar;
            lineInfo.lineSpacing = lineSpacing;
            lineInfo.fixedLineSpacing = fixedLineSpacing;
            lineInfo.paddingLeft = paddingLeft;
            lineInfo.lineMaxWidth = lineMaxWidth;
            // True while words remain after the stopping point, so ReadParagraph keeps calling for
            // more lines.
            hasNextLine = lineStartIndex < wordInfoList.Count;
        }
        /// <summary>
        /// Looks up a glyph with the word's font, character, depth and outline expansion.
        /// </summary>
        private static bool GetGlyphData(ref Attribute attribute, WordInfo wordInfo, out SharpFontInfo thisFont, out SharpFontGlyph glyphData)
        {
            return GetGlyphData(ref attribute, wordInfo.fontFamilyName, wordInfo.character, !Mathf.Approximately(wordInfo.depth, 0), wordInfo.outlineFilling.expand, wordInfo.wordArtGlyphType, out thisFont, out glyphData);
        }

        /// <summary>
        /// Maps the older art type: Magma becomes WordArtGlyphType.Type1 and any other value
        /// becomes None.
        /// </summary>
        [System.Obsolete("Plase use GetGlyphData(ref Attribute attribute, string fontFamilyName, char character, bool haveEdge, float outlineWidth, WordArtGlyphType wordArtGlyphType, out SharpFontInfo thisFont, out SharpFontGlyph glyphData) replace.")]
        public static bool GetGlyphData(ref Attribute attribute, string fontFamilyName, char character, bool haveEdge, float outlineWidth, WordArtType wordArtType, out SharpFontInfo thisFont, out SharpFontGlyph glyphData)
        {
            return GetGlyphData(ref attribute, fontFamilyName, character, haveEdge, outlineWidth, wordArtType == WordArtType.Magma ? WordArtGlyphType.Type1 : WordArtGlyphType.None, out thisFont, out glyphData);
        }

        /// <summary>
        /// Finds a mesh-ready glyph for character through a chain of fonts: the named font, then
        /// the shared special-character font, then the font named in Text3DSetting. It returns
        /// false if none can build the mesh. A glyph that exists at the current resolution but has
        /// no vertices is swapped for the special-character font's glyph.
        /// </summary>
        public static bool GetGlyphData(ref Attribute attribute, string fontFamilyName, char character, bool haveEdge, float outlineWidth, WordArtGlyphType wordArtGlyphType, out SharpFontInfo thisFont, out SharpFontGlyph glyphData)
        {
            glyphData = null;
            // thisFont keeps the named font when the fallback chain fails near the end, and
            // ReadTextAttribute takes its scale from thisFont even when this method returns false.
            thisFont = FlyingText.GetFont(fontFamilyName, true);
            if (thisFont == null)
            {
                Log.LogWarning("Can't find font, font name is " + fontFamilyName);
                return false;
            }
            if (!thisFont.SetGlyphMeshData(character, attribute.resolution, haveEdge, outlineWidth, wordArtGlyphType))
            {
                // The special-character font is used when it already has this non-Chinese
                // character, or when it can build the character's mesh.
                if ((!FlyingText.IsChinese(character) && FlyingText.SpecificCharacterFontInfo != null && FlyingText.SpecificCharacterFontInfo.glyphs.ContainsKey(character)) || FlyingText.SpecificCharacterFontInfo.SetGlyphMeshData(character, attribute.resolution, haveEdge, outlineWidth, wordArtGlyphType))
                {
                    thisFont = FlyingText.SpecificCharacterFontInfo;
                    // Builds the mesh for this resolution and outline, which the first part of the
                    // condition above does not do by itself.
                    thisFont.SetGlyphMeshData(character, attribute.resolution, haveEdge, outlineWidth, wordArtGlyphType);
                }
                else
                {
                    SharpFontInfo commonFont = FlyingText.GetFont(Text3DSetting.FontName, true);
                    if (commonFont != null && commonFont.SetGlyphMeshData(character, attribute.resolution, haveEdge, outlineWidth, wordArtGlyphType))
                    {
                        thisFont = commonFont;
                    }
                    else
                    {
                        return false;
                    }
                }

            }
            glyphData = thisFont.glyphs[character];
            // An existing glyph with zero vertices at the requested resolution has no shape to
            // draw, so the special-character font is tried in its place; if that also fails the
            // whole lookup fails.
            if (glyphData.resolution == attribute.resolution && glyphData.verticeCount == 0)
            {
                if (!ReplaceGlyphData(ref thisFont, ref glyphData, character, haveEdge, outlineWidth,ref attribute, wordArtGlyphType))
                {
                    return false;
                }
            }

            return true;
        }

        private static bool ReplaceGlyphData(ref SharpFontInfo thisFont, ref SharpFontGlyph glyphData, char character, bool haveEdge, float outlineWidth, ref Attribute attribute, WordArtGlyphType wordArtGlyphType)
        {
            // thisFont and glyphData are ref parameters, so the caller's font is switched to the
            // special-character font even when this then returns false.
            thisFont = FlyingText.SpecificCharacterFontInfo;
            if (!thisFont.SetGlyphMeshData(character, attribute.resolution, haveEdge, outlineWidth, wordArtGlyphType))
            {
                return false;
            }
            glyphData = thisFont.glyphs[character];

            return true;
        }      
        // 换行或者两端对齐时，为字和字之间或文本两端下一行部分赋值
        private static void MakeSureWordPosition(ref Attribute attribute, LineInfo lineInfo, float linePositionY, float linePositionXOffset, float textLineWidth)
        {
            // Places one line and its words. From the justification it works out the starting
            // offset along the line, the per-gap stretch, the free space on each side and any
            // overflow, then walks the words setting each position. linePositionY is the line's
            // baseline across the line direction, linePositionXOffset the column offset, and
            // textLineWidth the available length.
            float lineWidth = lineInfo.width;
            float lineHeight = lineInfo.height;
            Justify justify = lineInfo.justify;
            List<WordInfo> wordInfos = lineInfo.wordInfos;

            float WorldPositionX = 0;
            bool isStretch = false;
            // Space left after the indent; with a line width of 100 and paddingLeft 10 this is 90.
            float deltaWidth = textLineWidth - lineInfo.paddingLeft;
            float stretchDeltaX = 0;
            bool overflow = false;

            if (justify == Justify.Left)
            {
                overflow = lineInfo.paddingLeft + lineWidth > textLineWidth;
                lineInfo.lineLeftEmpty = 0;
                // For Left lines all free space is on the right; it goes negative when the text
                // overflows, which the overflow step below then records.
                lineInfo.lineRightEmpty = deltaWidth - lineWidth;            
            }
            else if (justify == Justify.Right)
            {
                switch (attribute.textDirection)
                {
                    case TextDirection.Horizontal:
                    case TextDirection.Rotate270:
                        // Right alignment starts the line after the free space. Horizontal and
                        // Rotate270 coordinates grow forward, so with 90 available and a line of
                        // 70 the start is 20; the other vertical directions grow toward negative
                        // Y, so the start is -20. An overflowing line starts at 0 instead.
                        WorldPositionX = deltaWidth - lineWidth;
                        if (WorldPositionX < 0)
                        {
                            WorldPositionX = 0;
                            overflow = true;
                        }
                        break;
                    case TextDirection.Vertical:
                    case TextDirection.Rotate90:
                    case TextDirection.Accumulation:
                        WorldPositionX = lineWidth - deltaWidth;
                        if (WorldPositionX > 0)
                        {
                            WorldPositionX = 0;
                            overflow = true;
                        }
                        break;                
                }
                lineInfo.lineLeftEmpty = deltaWidth - lineWidth;
                lineInfo.lineRightEmpty = 0;            
            }
            else if (justify == Justify.Center)
            {
                switch (attribute.textDirection)
                {
                    case TextDirection.Horizontal:
                    case TextDirection.Rotate270:
                        // Center uses half the free space: 10 for 90 available and a line of 70,
                        // or -10 in the downward-growing directions.
                        WorldPositionX = (deltaWidth - lineWidth) * 0.5f;
                        if (WorldPositionX < 0)
                        {
                            WorldPositionX = 0;
                            overflow = true;
                        }
                        break;
                    case TextDirection.Vertical:
                    case TextDirection.Rotate90:
                    case TextDirection.Accumulation:
                        WorldPositionX = (lineWidth - deltaWidth) * 0.5f;
                        if (WorldPositionX > 0)
                        {
                            WorldPositionX = 0;
                            overflow = true;
                        }
                        break;
                }
                lineInfo.lineRightEmpty = lineInfo.lineLeftEmpty = (deltaWidth - lineWidth) * 0.5f;       
            }
            else if (justify == Justify.Stretch)
            {
                // Stretch spreads the free space over the gaps between words, one fewer than the
                // word count, and one fewer again when the line ends in a newline. Five words plus
                // a newline give 4 gaps; with 90 available and a width of 70, each gap gets 5.
                int lastIndex = 1;
                if (wordInfos[wordInfos.Count - 1].character == '\n')
                    lastIndex++;
                if (wordInfos.Count - lastIndex > 0)
                {
                    stretchDeltaX = (deltaWidth - lineWidth) / (wordInfos.Count - lastIndex);
                    lineInfo.width = deltaWidth;
                    lineInfo.lineLeftEmpty = 0;
                    lineInfo.lineRightEmpty = 0;
                }
                else
                {
                    // A line with a single word cannot be stretched, so that word is centered
                    // instead: isStretch marks this case and stretchDeltaX holds half the free
                    // space.
                    stretchDeltaX = (deltaWidth - lineWidth) * 0.5f;
                    isStretch = true;
                    lineInfo.lineRightEmpty = lineInfo.lineLeftEmpty = (deltaWidth - lineWidth) * 0.5f;
                }
                // A negative gap means the line is longer than the space, so gaps become 0 and the
                // line is marked as overflowing.
                if (stretchDeltaX < 0)
                {
                    stretchDeltaX = 0;
                    overflow = true;
                }
            }
            else if (justify == Justify.Block)
            {
                // Block stretches a line only when less than one widest character of space is
                // left. A line that stops early, such as a paragraph's last line, stays
                // left-aligned. Vertical directions compare with the tallest character instead.
                // With 90 available, a width of 80 and a widest character of 12, 92 ≥ 90, so the
                // line stretches.
                float maxWordWidth = attribute.maxWordWidth;
                if (FlyingText.IsVertical(attribute.textDirection))
                {
                    maxWordWidth = attribute.maxWordHeight;
                }
                lineInfo.lineLeftEmpty = 0;
                lineInfo.lineRightEmpty = deltaWidth - lineWidth;

                if (lineWidth + maxWordWidth >= deltaWidth)
                {
                    if (wordInfos.Count >= 2)
                    {
                        int lastIndex = 1;
                        if (wordInfos[wordInfos.Count - 1].character == '\n')
                            lastIndex++;
                        if (wordInfos.Count - lastIndex > 0)
                        {
                            stretchDeltaX = (deltaWidth - lineWidth) / (wordInfos.Count - lastIndex);
                            lineInfo.width = deltaWidth;
                            lineInfo.lineLeftEmpty = 0;
                            lineInfo.lineRightEmpty = 0;
                            if (stretchDeltaX < 0)
                            {
                                stretchDeltaX = 0;
                                overflow = true;
                            }
                        }
                    }
                    else
                    {
                        // A single-word Block line is not stretched; it only records whether it
                        // runs past the end.
                        overflow = lineInfo.paddingLeft + lineWidth > textLineWidth;
                    }
                }
            }
            
            // An overflowing line has no left space, and its right space becomes the negative
            // overrun. With textLineWidth 90, paddingLeft 10 and width 100, lineRightEmpty is -20
            // and overflowLength is 20.
            if (overflow)
            {
                lineInfo.lineLeftEmpty = 0;
                lineInfo.lineRightEmpty = textLineWidth - (lineInfo.paddingLeft + lineWidth);
                lineInfo.overflowLength = Mathf.Abs(lineInfo.lineRightEmpty);
            }

            switch (attribute.textDirection)
            {
                case TextDirection.Horizontal:
                    // Horizontal lines start at the justification offset plus the indent and
                    // column offset; a centered single stretch word adds its half-gap.
                    WorldPositionX += lineInfo.paddingLeft + linePositionXOffset;
                    lineInfo.positionX = WorldPositionX + (isStretch ? stretchDeltaX : 0);                  
                    break;
                case TextDirection.Vertical:
                case TextDirection.Rotate90:
                case TextDirection.Accumulation:
                    // Vertical lines grow downward, so the indent and column offset are
                    // subtracted. Rotate270 adds the indent instead, see below.
                    WorldPositionX -= lineInfo.paddingLeft + linePositionXOffset;
                    lineInfo.positionY = WorldPositionX - (isStretch ? stretchDeltaX : 0);                 
                    break;
                case TextDirection.Rotate270:
                    // The double minus adds the indent and subtracts the column offset; with
                    // paddingLeft 10 and an offset of 45, the start moves by -35.
                    WorldPositionX -= -lineInfo.paddingLeft + linePositionXOffset;
                    lineInfo.positionY = WorldPositionX + (isStretch ? stretchDeltaX : 0);                   
                    break;
            }

            // True when the line ends in a newline; it decides below which words get a trailing
            // gap.
            bool haveWarpChar = wordInfos.Count > 0 ? wordInfos[wordInfos.Count - 1].character == '\n' : false;

            // Baseline reference taken from the tallest character, so every word's vertical
            // placement is measured against the same descender.
            float currentWorldPositionYOffset = lineInfo.maxLineHeightChar.rectFont.yMin;
            float currentWorldPositionY = 0;
            for (int i = 0; i < wordInfos.Count; i++)
            {
                WordInfo currentInfo = wordInfos[i];

                // Lines with Justify.None do not enter this block, so their words get no positions
                // here.
                if (justify == Justify.Left ||
                    justify == Justify.Right ||
                    justify == Justify.Block ||
                    justify == Justify.Center ||
                    justify == Justify.Stretch)
                {
                    // Only a newline that is the last word counts; it gets no stretch gap in front
                    // of it.
                    bool isWarpWord = currentInfo.character == '\n' && i + 1 == wordInfos.Count;

                    switch (attribute.textDirection)
                    {
                        case TextDirection.Horizontal:

                            if (isStretch)
                            {
                                currentInfo.positionX = WorldPositionX + stretchDeltaX;
                            }
                            else
                            {
                                // Word i gets i gaps before it plus the widths of the words before
                                // it, one gap fewer for a trailing newline. With gaps of 5, the
                                // third word sits 10 past the combined width of the first two.
                                currentInfo.positionX = WorldPositionX + (i - (isWarpWord ? 1 : 0)) * stretchDeltaX;
                            }
                            // All horizontal words share the line's baseline Y.
                            currentInfo.positionY = linePositionY;
                            WorldPositionX += currentInfo.width;
                            break;
                        case TextDirection.Vertical:
                            if (isStretch)
                            {
                                WorldPositionX -= currentInfo.width + stretchDeltaX;
                            }
                            else
                            {
                                // Vertical words move down by their width, with a gap before every
                                // word except the first and a trailing newline.
                                float tempX = i == 0 || isWarpWord ? 0 : stretchDeltaX; 
                                WorldPositionX -= currentInfo.width +tempX;
                            }
                            currentWorldPositionY = currentInfo.rectFont.yMin;
                            // Each word's X is the line baseline shifted by the difference between
                            // its own descender and the tallest character's, so mixed fonts line
                            // up on one baseline.
                            currentInfo.positionX = linePositionY + (-currentWorldPositionYOffset + currentWorldPositionY);
                            // ASCII characters use the running position as is, while other
                            // characters are also moved by their descender along Y.
                            if (FlyingText.IsInAscii(currentInfo.character))
                            {
                                currentInfo.positionY = WorldPositionX;                                
                            }
                            else
                            {
                                currentInfo.positionY = WorldPositionX - currentWorldPositionY;                               
                            }                       
                            break;
                        case TextDirection.Rotate90:
                            if (isStretch)
                            {
                                WorldPositionX -= currentInfo.width + stretchDeltaX;
                            }
                            else
                            {
                                float tempX = i == 0 || isWarpWord ? 0 : stretchDeltaX; 
                                WorldPositionX -= currentInfo.width + tempX;
                            }
                            currentWorldPositionY = currentInfo.rectFont.yMin;
                            currentInfo.positionX = linePositionY + (-currentWorldPositionYOffset + currentWorldPositionY);
                            // Rotate90 words take the running position directly, with no descender
                            // correction along Y.
                            currentInfo.positionY = WorldPositionX;                     
                            break;
                        case TextDirection.Rotate270:
                            if (isStretch)
                            {
                                // For a single stretched word the final Y is the start plus the
                                // half-gap, which centers it.
                                currentInfo.positionY = WorldPositionX;                        
                                WorldPositionX += stretchDeltaX;
                                currentInfo.positionY = WorldPositionX;
                            }
                            else
                            {
                                currentInfo.positionY = WorldPositionX;
                                // Rotate270 adds a gap after every word except the one just before
                                // a trailing newline.
                                float tempX = i + 2 == wordInfos.Count ? wordInfos[i + 1].character != '\n' ? stretchDeltaX : 0 : stretchDeltaX;
                                WorldPositionX += currentInfo.width + tempX;
                            }
                            currentWorldPositionY = currentInfo.rectFont.yMin;
                            // A trailing newline sits on the baseline; other words are moved by
                            // the line height minus their own height, plus the descender
                            // difference against the tallest character.
                            currentInfo.positionX = isWarpWord ? linePositionY : linePositionY + (lineHeight - currentInfo.height + currentWorldPositionYOffset - currentWorldPositionY);                                            
                            break;
                        case TextDirection.Accumulation:
                            if (isStretch)
                            {
                                WorldPositionX -= currentInfo.width + stretchDeltaX;
                            }
                            else
                            {
                                float tempX = i == 0 || isWarpWord ? 0 : stretchDeltaX;                               
                                WorldPositionX -= currentInfo.width + tempX;
                            }
                            // Accumulation words sit exactly on the line's X, with no descender
                            // correction across the line.
                            currentInfo.positionX = linePositionY;
                            // Along the line, the word is lowered by its descender so the font box
                            // bottom sits at the running position.
                            currentInfo.positionY = WorldPositionX - currentInfo.rectFont.yMin;
                            break;
                    }

                    // stretchDeltaX is saved as padding on every word that has another real word
                    // after it; the last word, and a trailing newline, get none.
                    if (haveWarpChar && i + 2 < wordInfos.Count || !haveWarpChar && i + 1 < wordInfos.Count)
                    {
                        currentInfo.padding = stretchDeltaX;
                    }
                }
            }
        }

        /// <summary>
        /// Measures one horizontal word through CalcWordRect, which also fills in its width, height
        /// and font box, and tests whether it still fits. If it fits, it adds its width and updates
        /// the tallest character. If not, it changes the line only when it is the line's first
        /// word, so an empty line still gets a height.
        /// </summary>
        private static bool ReadHorizontalWord(ref Attribute attribute, float linePaddingLeft, float lineMaxWidth, float lineSpacing, bool fixedLineSpacing, WordInfo wordInfo, SharpFontInfo thisFont, int readedWordCount, ref float lineWidth, ref float lineHeight, ref WordInfo maxLineHeightChar)
        {
            float tempHeight = CalcWordRect(attribute.textDirection, lineSpacing, fixedLineSpacing, wordInfo, thisFont);

            bool changeLine = false;
            if (attribute.isInfinityLineWidth)
            {
                if (attribute.maxWidth > 0)
                {
                    // With unlimited line width a break happens only when attribute.maxWidth is
                    // positive, measured against maxWidth minus horizontal padding and the indent.
                    float maxWidth = attribute.maxWidth - attribute.padding.Horizontal - linePaddingLeft;
                    float tempTotalWidth = wordInfo.width + lineWidth;
                    // Mathf.Approximately lets a word that lands exactly on the limit fit despite
                    // float rounding; 100.00001 against 100 still fits.
                    if (tempTotalWidth > maxWidth && !Mathf.Approximately(tempTotalWidth, maxWidth))
                    {
                        changeLine = true;
                    }                         
                }             
            }
            else
            {
                float totalWidth = lineMaxWidth - linePaddingLeft;
                float tempTotalWidth = wordInfo.width + lineWidth;
                if (tempTotalWidth > totalWidth && !Mathf.Approximately(tempTotalWidth, totalWidth))
                {
                    changeLine = true;
                }        
            }
            
            if (changeLine)
            {
                if (readedWordCount == 0)
                {
                    lineHeight = tempHeight;
                    maxLineHeightChar = wordInfo;
                }                                     
            }
            else
            {
                if (tempHeight > lineHeight)
                {
                    lineHeight = tempHeight;
                    maxLineHeightChar = wordInfo;
                }
                lineWidth += wordInfo.width;
            }

            return changeLine;
        }

        /// <summary>
        /// Same rules as ReadHorizontalWord; under unlimited width it subtracts the vertical
        /// padding, because vertical lines run along the box height.
        /// </summary>
        private static bool ReadVerticalWord(ref Attribute attribute, float linePaddingLeft, float lineMaxWidth, float lineSpacing, bool fixedLineSpacing, WordInfo wordInfo, SharpFontInfo thisFont, int readedWordCount, ref float lineWidth, ref float lineHeight, ref WordInfo maxLineHeightChar)
        {
            float tempHeight = CalcWordRect(attribute.textDirection, lineSpacing, fixedLineSpacing, wordInfo, thisFont);

            bool changeLine = false;
            if (attribute.isInfinityLineWidth)
            {
                if (attribute.maxWidth > 0)
                {
                    float maxWidth = attribute.maxWidth - attribute.padding.Vertical - linePaddingLeft;
                    float tempTotalWidth = wordInfo.width + lineWidth;
                    if (tempTotalWidth > maxWidth && !Mathf.Approximately(tempTotalWidth, maxWidth))
                    {
                        changeLine = true;
                    }
                }
            }
            else
            {
                float totalWidth = lineMaxWidth - linePaddingLeft;
                float tempTotalWidth = wordInfo.width + lineWidth;
                if (tempTotalWidth > totalWidth && !Mathf.Approximately(tempTotalWidth, totalWidth))
                {
                    changeLine = true;
                }       
            }

            if (changeLine)
            {
                if (readedWordCount == 0)
                {
                    lineHeight = tempHeight;
                    maxLineHeightChar = wordInfo;
                }             
            }
            else
            {
                if (tempHeight > lineHeight)
                {
                    lineHeight = tempHeight;
                    maxLineHeightChar = wordInfo;
                }
                lineWidth += wordInfo.width;
            }

            return changeLine;
        }

        /// <summary>
        /// Shared by Rotate90 and Rotate270; same rules as ReadVerticalWord.
        /// </summary>
        private static bool ReadRotateWord(ref Attribute attribute, float linePaddingLeft, float lineMaxWidth, float lineSpacing, bool fixedLineSpacing, WordInfo wordInfo, SharpFontInfo thisFont, int readedWordCount, ref float lineWidth, ref float lineHeight, ref WordInfo maxLineHeightChar)
        {
            float tempHeight = CalcWordRect(attribute.textDirection, lineSpacing, fixedLineSpacing, wordInfo, thisFont);

            bool changeLine = false;
            if (attribute.isInfinityLineWidth)
            {
                if (attribute.maxWidth > 0)
                {
                    float maxWidth = attribute.maxWidth - attribute.padding.Vertical - linePaddingLeft;
                    float tempTotalWidth = wordInfo.width + lineWidth;
                    if (tempTotalWidth > maxWidth && !Mathf.Approximately(tempTotalWidth, maxWidth))
                    {
                        changeLine = true;
                    }                  
                }             
            }
            else
            {
                float totalWidth = lineMaxWidth - linePaddingLeft;
                float tempTotalWidth = wordInfo.width + lineWidth;
                if (tempTotalWidth > totalWidth && !Mathf.Approximately(tempTotalWidth, totalWidth))
                {
                    changeLine = true;
                }       
            }

            if (changeLine)
            {
                if (readedWordCount == 0)
                {
                    lineHeight = tempHeight;
                    maxLineHeightChar = wordInfo;
                }        
            }
            else
            {
                if (tempHeight > lineHeight)
                {
                    lineHeight = tempHeight;
                    maxLineHeightChar = wordInfo;
                }
                lineWidth += wordInfo.width;
            }
            return changeLine;
        }

        /// <summary>
        /// Same rules as ReadVerticalWord; the Accumulation sizes come from CalcWordRect.
        /// </summary>
        private static bool ReadAccumulationWord(ref Attribute attribute, float linePaddingLeft, float lineMaxWidth, float lineSpacing, bool fixedLineSpacing, WordInfo wordInfo, SharpFontInfo thisFont, int readedWordCount, ref float lineWidth, ref float lineHeight, ref WordInfo maxLineHeightChar)
        {
            float tempHeight = CalcWordRect(attribute.textDirection, lineSpacing, fixedLineSpacing, wordInfo, thisFont);

            bool changeLine = false;
            if (attribute.isInfinityLineWidth)
            {
                if (attribute.maxWidth > 0)
                {
                    float maxWidth = attribute.maxWidth - attribute.padding.Vertical - linePaddingLeft;
                    float tempTotalWidth = wordInfo.width + lineWidth;
                    if (tempTotalWidth > maxWidth && !Mathf.Approximately(tempTotalWidth, maxWidth))
                    {
                        changeLine = true;
                    }       
                }              
            }
            else
            {
                float totalWidth = lineMaxWidth - linePaddingLeft;
                float tempTotalWidth = wordInfo.width + lineWidth;
                if (tempTotalWidth > totalWidth && !Mathf.Approximately(tempTotalWidth, totalWidth))
                {
                    changeLine = true;
                }   
            }
            if (changeLine)
            {
                if (readedWordCount == 0)
                {
                    lineHeight = tempHeight;
                    maxLineHeightChar = wordInfo;
                }            
            }
            else
            {
                if (tempHeight > lineHeight)
                {
                    lineHeight = tempHeight;
                    maxLineHeightChar = wordInfo;
                }
                lineWidth += wordInfo.width;
            }
            return changeLine;
        }

        // 计算宽高
        private static float CalcWordRect(TextDirection textDirection, float lineSpacing, bool fixedLineSpacing, WordInfo wordInfo, SharpFontInfo thisFont)
        {
            // Fills wordInfo's font box, width, height and wordLineHeight for the given direction
            // and returns the height it adds to its line, including line spacing.
            float tempHeight = 0;
            // Formula and emoji placeholders held as a null character get a space as their
            // character string.
            if (wordInfo.charType != CharType.Char && wordInfo.character == '\0')
            {
                // 其中的空格替换一下
                wordInfo.charInfo.charStr = ' ';
            }
            wordInfo.rectFont = new Rect();
            // Text characters get the font's full bounding box scaled to their size, so all
            // characters of one font and size share the same box.
            wordInfo.rectFont.xMin = thisFont.fontXMin * wordInfo.scaleFactor;
            wordInfo.rectFont.xMax = thisFont.fontXMax * wordInfo.scaleFactor;
            wordInfo.rectFont.yMin = thisFont.fontYMin * wordInfo.scaleFactor;
            wordInfo.rectFont.yMax = thisFont.fontYMax * wordInfo.scaleFactor;
            switch (textDirection)
            {
                case TextDirection.Horizontal:
                    switch (wordInfo.charType)
                    {
                        case CharType.Char:       
                            // Character width: advance plus extra spacing converted into font
                            // units (spaceAdd / baseScale), then scaled by size and spacing
                            // percent. With advanceX 500, spaceAdd 0.1, unitsPerEM 1000, size 10
                            // and spacePercent 1: (500 + 100) × 0.01 = 6.
                            wordInfo.width = (wordInfo.glyphData.advanceX + wordInfo.spaceAdd / wordInfo.baseScale) * (wordInfo.scaleFactor * wordInfo.spacePercent);
                            // With fixed spacing lineSpacing is the height itself; otherwise it
                            // multiplies the scaled line height, including the spacing terms.
                            tempHeight = wordInfo.height = fixedLineSpacing ? lineSpacing : (thisFont.lineHeight + wordInfo.spaceAdd / wordInfo.baseScale) * (wordInfo.scaleFactor * wordInfo.spacePercent) * lineSpacing;
                            wordInfo.wordLineHeight = thisFont.lineHeight * wordInfo.scaleFactor;
                            if (wordInfo.isSub || wordInfo.isSup)
                            {
                                // Subscript and superscript characters are narrowed by the same
                                // factor used to draw them.
                                wordInfo.width *= RichTextEffect.subSupScale;
                            }
                            break;
                        case CharType.Formula:
                            tempHeight = CalcFormulaWordRect(lineSpacing, fixedLineSpacing, wordInfo, thisFont, tempHeight, 1);                       
                            break;
                        case CharType.Emoji:
                            tempHeight = CalcEmojiWordRect(lineSpacing, fixedLineSpacing, wordInfo, thisFont, tempHeight, 1);                       
                            break;
                    }
                    break;
                case TextDirection.Vertical:
                    switch (wordInfo.charType)
                    {
                        case CharType.Char:       
                            // Vertical line thickness comes from the font's line height, and the
                            // character's run length is set below.
                            tempHeight = wordInfo.height = fixedLineSpacing ? lineSpacing : thisFont.lineHeight * lineSpacing * wordInfo.scaleFactor;
                            wordInfo.wordLineHeight = thisFont.lineHeight * wordInfo.scaleFactor;
                            // ASCII characters keep their horizontal advance; other characters use
                            // the vertical advance and get a mesh offset along Y.
                            if (FlyingText.IsInAscii(wordInfo.character))
                            {
                                wordInfo.width = (wordInfo.glyphData.advanceX + wordInfo.spaceAdd / wordInfo.baseScale) * (wordInfo.scaleFactor * wordInfo.spacePercent);
                            }
                            else
                            {
                                wordInfo.width = (wordInfo.glyphData.advanceY + wordInfo.spaceAdd / wordInfo.baseScale) * (wordInfo.scaleFactor * wordInfo.spacePercent);
                                // Y offset from the font's lowest point, the glyph's horizontal
                                // bearing and height, and the gap left by its vertical advance,
                                // scaled to size.
                                wordInfo.verticalTextMeshOffsetY = (thisFont.fontYMin - (wordInfo.glyphData.horiBearingY - wordInfo.glyphData.height - (wordInfo.glyphData.advanceY - wordInfo.glyphData.vertBearingY - wordInfo.glyphData.height))) * wordInfo.scaleFactor;
                            }
                            if (wordInfo.isSub || wordInfo.isSup)
                            {
                                wordInfo.width *= RichTextEffect.subSupScale;
                            }
                            break;
                        case CharType.Formula:
                            tempHeight = CalcFormulaWordRect(lineSpacing, fixedLineSpacing, wordInfo, thisFont, tempHeight, 1);                     
                            break;
                        case CharType.Emoji:                    
                            tempHeight = CalcEmojiWordRect(lineSpacing, fixedLineSpacing, wordInfo, thisFont, tempHeight, 1);
                            break;
                    }
                    break;
                case TextDirection.Rotate90:
                case TextDirection.Rotate270:                   
                    switch (wordInfo.charType)
                    {
                        case CharType.Char:
                            tempHeight = wordInfo.height = fixedLineSpacing ? lineSpacing : thisFont.lineHeight * lineSpacing * wordInfo.scaleFactor;
                            wordInfo.width = (wordInfo.glyphData.advanceX + wordInfo.spaceAdd / wordInfo.baseScale) * (wordInfo.scaleFactor * wordInfo.spacePercent);
                            wordInfo.wordLineHeight = thisFont.lineHeight * wordInfo.scaleFactor;
                            if (wordInfo.isSub || wordInfo.isSup)
                            {
                                wordInfo.width *= RichTextEffect.subSupScale;
                            }
                            break;
                        case CharType.Formula:
                            tempHeight = CalcFormulaWordRect(lineSpacing, fixedLineSpacing, wordInfo, thisFont, tempHeight, 1);
                            break;
                        case CharType.Emoji:
                            tempHeight = CalcEmojiWordRect(lineSpacing, fixedLineSpacing, wordInfo, thisFont, tempHeight, 1);                         
                            break;
                    }
                    break;
                case TextDirection.Accumulation:                
                    switch (wordInfo.charType)
                    {
                        case CharType.Char:
                            // Accumulation swaps the axes: the line's thickness comes from the
                            // font box height, and the run length comes from the line height, both
                            // scaled by AccumulationScale.
                            tempHeight = wordInfo.height = fixedLineSpacing ? lineSpacing : wordInfo.rectFont.height * FlyingText.AccumulationScale * lineSpacing;
                            wordInfo.width = (thisFont.lineHeight * FlyingText.AccumulationScale + wordInfo.spaceAdd / wordInfo.baseScale) * (wordInfo.scaleFactor * wordInfo.spacePercent);
                            wordInfo.wordLineHeight = wordInfo.rectFont.height * FlyingText.AccumulationScale;
                            if (wordInfo.isSub || wordInfo.isSup)
                            {
                                wordInfo.width *= RichTextEffect.subSupScale;
                            }
                            break;
                        case CharType.Formula:
                            tempHeight = CalcFormulaWordRect(lineSpacing, fixedLineSpacing, wordInfo, thisFont, tempHeight, FlyingText.AccumulationScale);
                            break;
                        case CharType.Emoji:
                            tempHeight = CalcEmojiWordRect(lineSpacing, fixedLineSpacing, wordInfo,thisFont, tempHeight, FlyingText.AccumulationScale);
                            break;
                    }
                    break;
            }

            return tempHeight;
        }

        /// <summary>
        /// Sizes a formula from its cached texture. If no texture is found the word is left as it
        /// was and the passed tempHeight (0 from CalcWordRect) is returned.
        /// </summary>
        private static float CalcFormulaWordRect(float lineSpacing, bool fixedLineSpacing, WordInfo wordInfo, SharpFontInfo thisFont, float tempHeight, float scale)
        {
            Texture2D texture;
            if (GetFormulaTexture(wordInfo.extendStr, out texture))
            {
                wordInfo.width = texture.width * scale;
                tempHeight = wordInfo.wordLineHeight = wordInfo.height = texture.height * scale;
                // The returned height applies scale again on top of the scaled height: a texture
                // 40 high with scale 0.5 and spacing 1 gives height 20 and returns 10.
                tempHeight = fixedLineSpacing ? lineSpacing : wordInfo.height * lineSpacing * scale;
                wordInfo.rectFont = new Rect(0,0, texture.width, texture.height);
                // The texture box is split in the same proportions as the font box, so the formula
                // shares the text's baseline. With fontXMin -100, fontXMax 900 and a width of 50:
                // xMin -5, xMax 45.
                wordInfo.rectFont.xMin = (float)thisFont.fontXMin / (Mathf.Abs(thisFont.fontXMin) + thisFont.fontXMax) * texture.width;
                wordInfo.rectFont.xMax = (float)thisFont.fontXMax / (Mathf.Abs(thisFont.fontXMin) + thisFont.fontXMax) * texture.width;
                // Y bounds use the font's line height as the full span, so yMin is negative when
                // the font's box reaches below the baseline.
                wordInfo.rectFont.yMin = (float)thisFont.fontYMin / thisFont.lineHeight * texture.height;
                wordInfo.rectFont.yMax = (float)thisFont.fontYMax / thisFont.lineHeight * texture.height;
                wordInfo.glyphData.yMin = thisFont.fontYMin * wordInfo.baseScale;
            }

            return tempHeight;
        }

        /// <summary>
        /// Same as CalcFormulaWordRect, but the size comes from the emoji's rectangle measured
        /// against the pooled emoji texture.
        /// </summary>
        private static float CalcEmojiWordRect(float lineSpacing, bool fixedLineSpacing, WordInfo wordInfo, SharpFontInfo thisFont, float tempHeight, float scale)
        {
            Rect emojiRect;
            if (EmojiProxy.TryGetEmojiData(wordInfo.extendStr,out emojiRect))
            {
                var emojiSize = EmojiProxy.ParseEmojiRealSize(emojiRect, ObjectPool<Texture2D>.Get(StringDefine.TEXTURE_EMOJI));
                wordInfo.width = emojiSize.x * scale;
                tempHeight = wordInfo.wordLineHeight = wordInfo.height = emojiSize.y * scale;
                tempHeight = fixedLineSpacing ? lineSpacing : wordInfo.height * lineSpacing * scale;
                wordInfo.rectFont = new Rect(0, 0, emojiSize.x, emojiSize.y);
                wordInfo.rectFont.xMin = (float)thisFont.fontXMin / (Mathf.Abs(thisFont.fontXMin) + thisFont.fontXMax) * emojiSize.x;
                wordInfo.rectFont.xMax = (float)thisFont.fontXMax / (Mathf.Abs(thisFont.fontXMin) + thisFont.fontXMax) * emojiSize.x;
                wordInfo.rectFont.yMin = (float)thisFont.fontYMin / thisFont.lineHeight * emojiSize.y;
                wordInfo.rectFont.yMax = (float)thisFont.fontYMax / thisFont.lineHeight * emojiSize.y;
                wordInfo.glyphData.yMin = thisFont.fontYMin * wordInfo.baseScale;
            }

            return tempHeight;
        }

        /// <summary>
        /// Looks up a rendered texture for the formula string and reports whether one was found.
        /// </summary>
        private static bool GetFormulaTexture(string formula, out Texture2D texture)
        {
            TexturePool.GetTexture(formula, out texture);
            if (texture != null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Builds a WordInfo, with glyph mesh data, scale factors and spacing, for every usable
        /// character across all paragraphs, numbered in order. Null and carriage-return characters
        /// are taken out of the paragraphs' own lists, so what remains lines up with the returned
        /// words.
        /// </summary>
        private static List<WordInfo> ReadTextAttribute(ref Attribute attribute)
        {
            AssembleParagraphs(ref attribute);

            // The capacity is only a size hint; the list can grow past it.
            List<WordInfo> wordInfos = new List<WordInfo>(attribute.text.Length);
            int index = 0;
            for (int i = 0; i < attribute.paragraphInfo.Count; i++)
            {
                IParagraph paragraph = attribute.paragraphInfo[i];

                int j = 0;
                while (j < paragraph.charInfos.Count)
                {
                    ICharInfo charInfo = paragraph.charInfos[j];
                    if (charInfo == null)
                    {
                        j++;
                        continue;
                    }
                    if (charInfo.charType == CharType.Char && (charInfo.charStr == '\0' || charInfo.charStr == '\r'))
                    {
                        // No j++ here: RemoveAt shifts the next character into slot j.
                        paragraph.charInfos.RemoveAt(j);
                        continue;
                    }
                    else
                    {
                        WordInfo wordInfo = new WordInfo();
                        wordInfo.index = index;
                        wordInfo.charInfo = charInfo;
                        wordInfo.rectFont = new Rect();
                        SharpFontInfo thisFont;
                        SharpFontGlyph glyphData;
                        // glyphData is only stored on success; the scale below is still taken from
                        // thisFont.
                        if (GetGlyphData(ref attribute, wordInfo, out thisFont, out glyphData))
                        {
                            wordInfo.glyphData = glyphData.meshInfo;
                        }
                        wordInfo.baseScale = 1f / thisFont.unitsPerEM;
                        // scaleFactor turns font units into layout units: size 10 with unitsPerEM
                        // 1000 gives 0.01.
                        wordInfo.scaleFactor = wordInfo.baseScale * wordInfo.size;
                        // 计算字符间距
                        ParseCharacterSpacing(wordInfo.characterSpacing, out wordInfo.spaceAdd, out wordInfo.spacePercent);
                        wordInfos.Add(wordInfo);
                        // 判断emoji
                        EmojiUtility.CheckEmojiChar(paragraph.charInfos, j);
                        if (charInfo.charType == CharType.Formula || charInfo.charType == CharType.Emoji)
                        {                         
                            // Formulas and emoji get glyph bounds equal to the font box in em
                            // units, since scaleFactor divided by size is 1 / unitsPerEM. A
                            // fontXMax of 900 at 1000 units gives 0.9.
                            wordInfo.glyphData.xMin = wordInfo.scaleFactor * thisFont.fontXMin / wordInfo.size;
                            wordInfo.glyphData.xMax = wordInfo.scaleFactor * thisFont.fontXMax / wordInfo.size;
                            wordInfo.glyphData.yMin = wordInfo.scaleFactor * thisFont.fontYMin / wordInfo.size;
                            wordInfo.glyphData.yMax = wordInfo.scaleFactor * thisFont.fontYMax / wordInfo.size;
                        }
                        index++;
                        j++;
                    }
                }
            }

            return wordInfos;
        }
        /// <summary>
        /// Length available along a line: the box size minus padding in the line direction, capped
        /// by maxWidth when that is positive. When line width is unlimited and lines already exist,
        /// the first line's width is used. With textWidth 300, horizontal padding 20 and maxWidth
        /// 250, the result is 250.
        /// </summary>
        public static float GetRowWidth(ref Attribute attribute)
        {
            float totalWidth;
            if (FlyingText.IsVertical(attribute.textDirection))
            {
                totalWidth = attribute.textHeight - attribute.padding.Vertical;
            }
            else
            {
                totalWidth = attribute.textWidth - attribute.padding.Horizontal;
            }

            if (attribute.maxWidth > 0 && totalWidth > attribute.maxWidth)
            {
                totalWidth = attribute.maxWidth;
            }
            if (attribute.isInfinityLineWidth && attribute.lineInfos.Count > 0)
            {
                totalWidth = attribute.lineInfos[0].width;
            }
            return totalWidth;
        }

        /// <summary>
        /// With a limited line width the row is split evenly between the columns after the gaps are
        /// taken out. A row of 200 with 3 columns and an interval of 10 gives (200 - 20) / 3 = 60.
        /// </summary>
        public static float GetLineMaxWidth(ref Attribute attribute)
        {
            float width = GetRowWidth(ref attribute);
            if (attribute.isInfinityLineWidth)
            {
                return width;
            }
            else
            {
                return (width - GetLineTotalInterval(ref attribute)) / attribute.columnCount;
            }
        }

        /// <summary>
        /// Fills columns greedily: lines go into the current column until the next one would pass
        /// height, then a new column opens. If lines are left over once every column is used, the
        /// whole split is redone with height raised by the shortest line height. It returns the
        /// line count per column and the tallest column's height.
        /// </summary>
        public static void CalcRowCountInColumn(ref Attribute attribute, float height, out List<int> rowCount, out float realHeight)
        {
            if (attribute.isInfinityLineWidth)
            {
                // Unlimited line width removes the height limit, so all lines land in one column.
                height = float.MaxValue;
            }

            rowCount = new List<int>();
            realHeight = 0;

            float minHeight = float.MaxValue;
            float totalHeight = 0;
            int lineCount = 0;
            int maxColumnCount = attribute.columnCount;
            bool allFit = true;
            for (int i = 0; i < attribute.lineInfos.Count; )
            {
                totalHeight += attribute.lineInfos[i].height;
                if (minHeight > attribute.lineInfos[i].height)
                {
                    minHeight = attribute.lineInfos[i].height;
                }

                // i does not advance on this path, so the line that did not fit is tried again as
                // the first line of the new column. Heights [10, 10, 10] with a limit of 25 and 2
                // columns give counts [2, 1] and a real height of 20.
                if (totalHeight > height)
                {
                    // Counts down the columns still free; when none remain, the current limit is
                    // too small.
                    if (--maxColumnCount <= 0)
                    {
                        allFit = false;
                        break;
                    }

                    if (totalHeight - attribute.lineInfos[i].height > realHeight)
                    {
                        realHeight = totalHeight - attribute.lineInfos[i].height;
                    }

                    rowCount.Add(lineCount);
                    lineCount = 0;
                    totalHeight = 0;         
                }
                else
                {
                    lineCount++;
                    i++;
                }
            }

            // A final newline adds its own line height under the last column, which can make an
            // otherwise fitting layout too tall.
            totalHeight += GetWrapHeight(ref attribute);
            if (totalHeight > height)
            {
                allFit = false;
            } 

            if (allFit)
            {             
                rowCount.Add(lineCount);
                if (totalHeight > realHeight)
                {
                    realHeight = totalHeight;
                }
            }
            else
            {
                // Retries with a limit raised by the shortest line height; the retry replaces
                // rowCount and realHeight entirely.
                CalcRowCountInColumn(ref attribute, height + minHeight, out rowCount, out realHeight);
            }      
        }

        public static float GetLineTotalInterval(ref Attribute attribute)
        {
            if (attribute.isInfinityLineWidth)
            {
                return 0;
            }
            // Total space between columns; 3 columns with an interval of 10 give 20.
            return (attribute.columnCount - 1) * attribute.columnInterval;
        }

        /// <summary>
        /// When the last line ends in a newline, its height is wordLineHeight × (spacePercent +
        /// spaceAdd); for 12 × (1 + 0) that is 12. Otherwise 0.
        /// </summary>
        private static float GetWrapHeight(ref Attribute attribute)
        {
            LineInfo warpLineInfo = null;
            if (attribute.lineInfos.Count > 0)
            {
                warpLineInfo = attribute.lineInfos[attribute.lineInfos.Count - 1];
            }
            
            if (warpLineInfo != null && warpLineInfo.warpChar != null && warpLineInfo.warpChar.character == '\n')
            {
                return warpLineInfo.warpChar.wordLineHeight * (warpLineInfo.warpChar.spacePercent + warpLineInfo.warpChar.spaceAdd);
            }

            return 0;
        }
        // 计算左右边距差
        public static void CalcBothEndColumnLineEmpty(ref Attribute attribute, out float firstColumnLineEmpty, out float lastColumnLineEmpty)
        {
            // Finds the smallest left empty space among first-column lines and the smallest right
            // empty space plus overrun among last-column lines. With one column, the first column
            // also supplies the right side. Columns that received no lines are then added to the
            // right side as lineMaxWidth plus interval each.
            firstColumnLineEmpty = 0f;
            lastColumnLineEmpty = 0f;
            if (attribute.columnLines.Count > 0)
            {
                // Both minimums start at float.MaxValue and are lowered by the lines found; with
                // no columns both stay 0.
                firstColumnLineEmpty = float.MaxValue;
                lastColumnLineEmpty = float.MaxValue;
                int lastColumnIndex = attribute.columnLines.Count - 1;              
                for (int i = 0; i < attribute.lineInfos.Count; i++)
                {
                    if (attribute.lineInfos[i].columnIndex == 0)
                    {
                        if (firstColumnLineEmpty > attribute.lineInfos[i].lineLeftEmpty)
                        {
                            firstColumnLineEmpty = attribute.lineInfos[i].lineLeftEmpty;
                        }

                        if (attribute.columnLines.Count == 1)
                        {
                            if (lastColumnLineEmpty > attribute.lineInfos[i].lineRightEmpty + attribute.lineInfos[i].overflowLength)
                            {
                                lastColumnLineEmpty = attribute.lineInfos[i].lineRightEmpty + attribute.lineInfos[i].overflowLength;
                            }
                        }
                    }
                    else if (attribute.lineInfos[i].columnIndex == lastColumnIndex)
                    {
                        if (lastColumnLineEmpty > attribute.lineInfos[i].lineRightEmpty + attribute.lineInfos[i].overflowLength)
                        {
                            lastColumnLineEmpty = attribute.lineInfos[i].lineRightEmpty + attribute.lineInfos[i].overflowLength;
                        }
                    }
                }
                // Columns that got no lines count as empty space on the right: with columnCount 3,
                // two filled columns, lineMaxWidth 60 and interval 10, this adds 70.
                lastColumnLineEmpty += (attribute.columnCount - attribute.columnLines.Count) * (GetLineMaxWidth(ref attribute) + attribute.columnInterval);
            }
        }
        public static void CalcBothEndColumnLineRealWidth(ref Attribute attribute, out float firstColumnLineWidth, out float lastColumnLineWidth)
        {
            // Widest extent of text in the first and last columns. With one column only the first
            // is measured, as indent plus width, and the last stays 0. With several, a
            // first-column line counts up to its right edge including free space and overrun,
            // capped at lineMaxWidth. A last-column line counts from its left free space through
            // its text.
            firstColumnLineWidth = 0f;
            lastColumnLineWidth = 0f;
            if (attribute.columnLines.Count > 0)
            {            
                int lastColumnIndex = attribute.columnLines.Count - 1;
                for (int i = 0; i < attribute.lineInfos.Count; i++)
                {
                    if (attribute.lineInfos[i].columnIndex == 0)
                    {
                        if (attribute.columnLines.Count == 1)
                        {
                            if (firstColumnLineWidth < attribute.lineInfos[i].paddingLeft + attribute.lineInfos[i].width)
                            {
                                firstColumnLineWidth = attribute.lineInfos[i].paddingLeft + attribute.lineInfos[i].width;
                            }
                        }
                        else
                        {
                            if (firstColumnLineWidth < attribute.lineInfos[i].paddingLeft + attribute.lineInfos[i].width + attribute.lineInfos[i].lineRightEmpty + attribute.lineInfos[i].overflowLength)
                            {
                                firstColumnLineWidth = attribute.lineInfos[i].paddingLeft + attribute.lineInfos[i].width + attribute.lineInfos[i].lineRightEmpty + attribute.lineInfos[i].overflowLength;
                            }

                            if (firstColumnLineWidth > attribute.lineInfos[i].lineMaxWidth)
                            {
                                firstColumnLineWidth = attribute.lineInfos[i].lineMaxWidth;
                            }
                        }
                    }
                    else if (attribute.lineInfos[i].columnIndex == lastColumnIndex)
                    {
                        if (lastColumnLineWidth < attribute.lineInfos[i].lineLeftEmpty + attribute.lineInfos[i].paddingLeft + attribute.lineInfos[i].width)
                        {
                            lastColumnLineWidth = attribute.lineInfos[i].lineLeftEmpty + attribute.lineInfos[i].paddingLeft + attribute.lineInfos[i].width;
                        }
                    }
                }            
            }
        }
        /// <summary>
        /// Lower bound only; values at or above minValue pass through unchanged.
        /// </summary>
        private static float ClampFloatValue(float value, float minValue)
        {
            return value < minValue ? minValue : value;
        }

        /// <summary>
        /// Width of the run of English letters starting at startIndex, measured by calling ReadLine
        /// on just those words with no indent, unlimited width and spacing 1. Returns 0 for a null
        /// list, an index out of range, or a first character that is not an English letter.
        /// </summary>
        private static float GetEnglishPhraseWidth(ref Attribute attribute, List<WordInfo> wordInfoList, int startIndex)
        {
            if (wordInfoList == null)
            {
                return 0;
            }
            
            float width = 0;

            if (startIndex >= 0 && startIndex < wordInfoList.Count)
            {
                List<WordInfo> phraseWordList = new List<WordInfo>();
                while (startIndex < wordInfoList.Count)
                {
                    if (wordInfoList[startIndex].charType == CharType.Char && FlyingText.IsEnglishWord(wordInfoList[startIndex].character))
                    {
                        phraseWordList.Add(wordInfoList[startIndex]);
                    }
                    else
                    {
                        break;
                    }
                    startIndex++;
                }

                if (phraseWordList.Count > 0)
                {
                    int lineReadedWordCount = 0;
                    LineInfo lineInfo;
                    bool hasNextLine;
                    // Set to the phrase length so that inside ReadLine neither English-word branch
                    // ever runs, which keeps ReadLine from calling back into this method.
                    int prevEnglishWordStartIndex = phraseWordList.Count;
                    ReadLine(ref attribute, phraseWordList, 0, float.MaxValue, 1, false, ref prevEnglishWordStartIndex, ref lineReadedWordCount, out lineInfo, out hasNextLine);
                    if (lineInfo != null)
                    {
                        width = lineInfo.width;
                    }
                }
            }
           
            return width;
        }

        /// <summary>
        /// Splits characterSpacing into spacePercent, which scales widths, and spaceAdd, extra
        /// space in em. For positive values 0.8 gives 0.8 and 0, and 1.5 gives 1 and 0.5. Between
        /// -1 and 0 the percent is the negated value: -0.5 gives 0.5 and 0. Below -1, -1.5 gives 1
        /// and -0.5. Exactly -1 gives 1 and 0.
        /// </summary>
        public static void ParseCharacterSpacing(float characterSpacing, out float spaceAdd, out float spacePercent)
        {         
            if (characterSpacing > 0)
            {
                spacePercent = characterSpacing < 1 ? characterSpacing : 1;
                spaceAdd = characterSpacing > 1 ? characterSpacing - 1 : 0;
            }
            else
            {
                spacePercent = characterSpacing > -1 ? -characterSpacing : 1;
                spaceAdd = characterSpacing < -1 ? characterSpacing + 1 : 0;
            }
        }

        /// <summary>
        /// Builds paragraphs only when attribute has none. The user-tag-decoded text is parsed into
        /// characters, each given the Clone of attribute.richInfo, and split into paragraphs. Each
        /// paragraph takes its justify, line spacing, spacing format and number type from
        /// attribute.paragraphExtend, and UpdateTextNumber then assigns the list numbers. Existing
        /// paragraphs are left untouched, which is why Conversion can call this more than once.
        /// </summary>
        public static void AssembleParagraphs(ref Attribute attribute)
        {
            if (attribute.paragraphInfo == null || attribute.paragraphInfo.Count == 0)
            {
                attribute.paragraphInfo = new List<IParagraph>();          
                List<ICharInfo> charInfoList = AnalysisUtility.ParseText(CmdRichText.DeEncodeUserTag(attribute.text));
                for (int i = 0; i < charInfoList.Count; i++)
                {
                    charInfoList[i].richInfo = (IRichInfo)attribute.richInfo.Clone();
                }
                List<List<ICharInfo>> charInfoListList = ParagraphHelper.SplitParagraph(charInfoList);
                for (int i = 0; i < charInfoListList.Count; i++)
                {
                    Paragraph paragraph = new Paragraph();
                    paragraph.index = i;
                    paragraph.paragraphExtend.justify = attribute.paragraphExtend.justify;
                    paragraph.paragraphExtend.lineSpacing = attribute.paragraphExtend.lineSpacing;
                    paragraph.paragraphExtend.lineSpacingFormat = attribute.paragraphExtend.lineSpacingFormat;
                    paragraph.textNumberInfo.NumberType = attribute.paragraphExtend.numberType;
                    paragraph.InsertCharInfo(charInfoListList[i], 0);
                    attribute.paragraphInfo.Add(paragraph);
                }
                ParagraphHelper.UpdateTextNumber(attribute.paragraphInfo);
            }
        }
        /// <summary>
        /// The same build as the Attribute overload, for any ITextInfo; only textInfo's own fields
        /// are read and written.
        /// </summary>
        public static void AssembleParagraphs(ref ITextInfo textInfo)
        {
            if (textInfo.paragraphInfo == null || textInfo.paragraphInfo.Count == 0)
            {
                textInfo.paragraphInfo = new List<IParagraph>();
                List<ICharInfo> charInfoList = AnalysisUtility.ParseText(CmdRichText.DeEncodeUserTag(textInfo.text));
                for (int i = 0; i < charInfoList.Count; i++)
                {
                    charInfoList[i].richInfo = (IRichInfo)textInfo.richInfo.Clone();
                }
                List<List<ICharInfo>> charInfoListList = ParagraphHelper.SplitParagraph(charInfoList);
                for (int i = 0; i < charInfoListList.Count; i++)
                {
                    Paragraph paragraph = new Paragraph();
                    paragraph.index = i;
                    paragraph.paragraphExtend.justify = textInfo.paragraphExtend.justify;
                    paragraph.paragraphExtend.lineSpacing = textInfo.paragraphExtend.lineSpacing;
                    paragraph.paragraphExtend.lineSpacingFormat = textInfo.paragraphExtend.lineSpacingFormat;
                    paragraph.textNumberInfo.NumberType = textInfo.paragraphExtend.numberType;
                    paragraph.InsertCharInfo(charInfoListList[i], 0);
                    textInfo.paragraphInfo.Add(paragraph);
                }
                ParagraphHelper.UpdateTextNumber(textInfo.paragraphInfo);
            }
        }
    }
}
