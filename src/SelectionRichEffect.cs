/*
 * Applies one rich-text formatting change to a selected range of 3D text, and reports which
 * formatting a selection has in common. SetSelectionRichEffect takes a tag type and a string
 * value, parses the value for that tag, and writes it into the rich info of each character (or the
 * extend of each paragraph) that ParagraphHelper returns for the range. GetSelectedTextRichTag
 * works the other way: it turns character rich info into tag/value pairs and keeps the tags that
 * agree across the selection. At a caret or in an empty text it also folds in the input's pending
 * tags. Both methods change or read the paragraph list in place and keep no state of their own.
 */
using System.Collections.Generic;

using Debug = UnityEngine.Debug;
using JsonUtility = UnityEngine.JsonUtility;
using Mathf = UnityEngine.Mathf;
using Color32 = UnityEngine.Color32;

namespace PriviZo.FlyingText3D
{
    public class SelectionRichEffect
    {
        /// <summary>
        /// A null list only logs a warning. A value that fails to parse leaves the text unchanged
        /// for numeric and enum tags. An unreadable value for an on/off tag counts as true. Which
        /// characters or paragraphs a range covers is decided by ParagraphHelper.GetRangeCharInfos
        /// and GetRangeParagraphInfos.
        /// </summary>
        public static void SetSelectionRichEffect(List<IParagraph> paragraphInfo, RichTextTagType richTagType, string richTagValue, int anchorIndex, int focusIndex)
        {
            if (paragraphInfo == null)
            {
                Log.LogWarning("paragraphInfo can't null.");
                return;
            }

            // Negative indices are clamped to 0 and the pair is then put in order, so a selection
            // with anchor 7 and focus 2 is handled as 2..7.
            if (anchorIndex < 0)
            {
                anchorIndex = 0;
            }

            if (focusIndex < 0)
            {
                focusIndex = 0;
            }

            if (anchorIndex > focusIndex)
            {
                int temp = anchorIndex;
                anchorIndex = focusIndex;
                focusIndex = temp;
            }

            switch (richTagType)
            {
                // HexToColor parses the value once for the whole range. The text fill is created
                // on first use so that a character without one can still take a colour.
                case RichTextTagType.Color:
                    List<ICharInfo> listCharInfos = ParagraphHelper.GetRangeCharInfos(paragraphInfo, anchorIndex, focusIndex);
                    Color32 color = MathfHelper.HexToColor(richTagValue);
                    for (int i = 0; i < listCharInfos.Count; i++)
                    {
                        if (listCharInfos[i].richInfo.textFilling == null)
                        {
                            listCharInfos[i].richInfo.textFilling = new Filling();
                        }

                        listCharInfos[i].richInfo.textFilling.color = color;
                    }

                    break;
                // Outline colour and edge colour are the same setting here: both write the colour
                // of the outline fill.
                case RichTextTagType.OutlineColor:
                case RichTextTagType.EdgeColor:
                    Color32 outlineColor = MathfHelper.HexToColor(richTagValue);
                    List<ICharInfo> listOutlineCharInfos = ParagraphHelper.GetRangeCharInfos(paragraphInfo, anchorIndex, focusIndex);
                    for (int i = 0; i < listOutlineCharInfos.Count; i++)
                    {
                        listOutlineCharInfos[i].richInfo.outlineFilling.color = outlineColor;
                    }

                    break;
                case RichTextTagType.Size:
                    // A numeric value sets an absolute size for every character in the range. Any
                    // other value must read as true or false and is treated as a step direction.
                    if (float.TryParse(richTagValue, out float size))
                    {
                        List<ICharInfo> listSizeCharInfos = ParagraphHelper.GetRangeCharInfos(paragraphInfo, anchorIndex, focusIndex);
                        for (int i = 0; i < listSizeCharInfos.Count; i++)
                        {
                            listSizeCharInfos[i].richInfo.size = size;
                        }
                    }
                    else
                    {
                        // True steps one FontSizeEnum level up and false one level down. Any other
                        // value leaves every size unchanged.
                        if (bool.TryParse(richTagValue, out bool isBigger) == false)
                        {
                            break;
                        }

                        // The number of FontSizeEnum members bounds the upward step, and zero
                        // bounds the downward step.
                        int[] fontSizes = (int[])System.Enum.GetValues(typeof(FontSizeEnum));
                        List<ICharInfo> listSizeCharInfos = ParagraphHelper.GetRangeCharInfos(paragraphInfo, anchorIndex, focusIndex);
                        for (int i = 0; i < listSizeCharInfos.Count; i++)
                        {
                            // Each character steps from the level FontSizeTrans maps its own
                            // current size to, so a range of mixed sizes stays mixed after the
                            // step.
                            FontSizeEnum fontSize = FontSizeTrans.GetFontSize(listSizeCharInfos[i].richInfo.size);
                            if (isBigger)
                            {
                                // At the top of the scale, one step up gives an index equal to the
                                // member count, which fails the check, so the size is kept rather
                                // than wrapped. The bottom behaves the same way with -1.
                                int index = (int)fontSize + 1;
                                if (index < fontSizes.Length)
                                {
                                    listSizeCharInfos[i].richInfo.size = FontSizeTrans.ConvertSizeToPT((FontSizeEnum)index);
                                }
                            }
                            else
                            {
                                int index = (int)fontSize - 1;
                                if (index >= 0)
                                {
                                    listSizeCharInfos[i].richInfo.size = FontSizeTrans.ConvertSizeToPT((FontSizeEnum)index);
                                }
                            }
                        }
                    }

                    break;
                case RichTextTagType.Bold:
                    // bool.TryParse accepts True or False in any letter case. Anything else,
                    // including null or an empty value, turns the effect on. The same rule holds
                    // for Italic, Underline, Strike, Shadow, Sup and Sub below.
                    if (bool.TryParse(richTagValue, out bool isBold)==false)
                    {
                        isBold = true;
                    }
                    List<ICharInfo> listBoldCharInfos = ParagraphHelper.GetRangeCharInfos(paragraphInfo, anchorIndex, focusIndex);
                    for (int i = 0; i < listBoldCharInfos.Count; i++)
                    {
                        listBoldCharInfos[i].richInfo.isBold = isBold;
                    }

                    break;
                case RichTextTagType.Italic:
                    if (bool.TryParse(richTagValue, out bool isItalic)==false)
                    {
                        isItalic = true;
                    }
                    List<ICharInfo> listItalicCharInfos = ParagraphHelper.GetRangeCharInfos(paragraphInfo, anchorIndex, focusIndex);
                    for (int i = 0; i < listItalicCharInfos.Count; i++)
                    {
                        listItalicCharInfos[i].richInfo.isItalic = isItalic;
                    }

                    break;
                case RichTextTagType.Underline:
                    if (bool.TryParse(richTagValue, out bool isUnderline)==false)
                    {
                        isUnderline = true;
                    }
                    List<ICharInfo> listUnderlineCharInfos = ParagraphHelper.GetRangeCharInfos(paragraphInfo, anchorIndex, focusIndex);
                    for (int i = 0; i < listUnderlineCharInfos.Count; i++)
                    {
                        listUnderlineCharInfos[i].richInfo.isUnderline = isUnderline;
                    }

                    break;
                case RichTextTagType.Strike:
                    if (bool.TryParse(richTagValue, out bool isStrike)==false)
                    {
                        isStrike = true;
                    }
                    List<ICharInfo> listStrikeCharInfos = ParagraphHelper.GetRangeCharInfos(paragraphInfo, anchorIndex, focusIndex);
                    for (int i = 0; i < listStrikeCharInfos.Count; i++)
                    {
                        listStrikeCharInfos[i].richInfo.isStrike = isStrike;
                    }

                    break;
                case RichTextTagType.Align:
                    // Alignment and line spacing are paragraph settings, so these branches use the
                    // paragraphs the range touches rather than its characters.
                    List<IParagraph> listParagraphInfos = ParagraphHelper.GetRangeParagraphInfos(paragraphInfo, anchorIndex, focusIndex);
                    // A value that is neither a Justify name nor a number leaves the paragraphs
                    // unchanged.
                    if (System.Enum.TryParse(richTagValue, out Justify justify) == false)
                    {
                        break;
                    }
                    for (int i = 0; i < listParagraphInfos.Count; i++)
                    {
                        listParagraphInfos[i].paragraphExtend.justify = justify;
                    }

                    break;
                case RichTextTagType.Kerning:
                    // float.TryParse uses the current culture, so the decimal separator in the
                    // value must match it. A failed parse changes nothing.
                    if(float.TryParse(richTagValue, out float kerning))
                    {
                        List<ICharInfo> listKerningCharInfos = ParagraphHelper.GetRangeCharInfos(paragraphInfo, anchorIndex, focusIndex);
                        for (int i = 0; i < listKerningCharInfos.Count; i++)
                        {
                            listKerningCharInfos[i].richInfo.characterSpacing = kerning;
                        }
                    }

                    break;
                case RichTextTagType.Shadow:
                    if (bool.TryParse(richTagValue, out bool isShadow) == false)
                    {
                        isShadow = true;
                    }
                    List<ICharInfo> listShadowCharInfos = ParagraphHelper.GetRangeCharInfos(paragraphInfo, anchorIndex, focusIndex);
                    for (int i = 0; i < listShadowCharInfos.Count; i++)
                    {
                        listShadowCharInfos[i].richInfo.isShadow = isShadow;
                    }

                    break;
                case RichTextTagType.FontType:
                    // The family name is stored exactly as given; nothing here checks it against
                    // the available fonts.
                    List<ICharInfo> listFontTypeCharInfos = ParagraphHelper.GetRangeCharInfos(paragraphInfo, anchorIndex, focusIndex);
                    for (int i = 0; i < listFontTypeCharInfos.Count; i++)
                    {
                        listFontTypeCharInfos[i].richInfo.fontFamilyName = richTagValue;
                    }
                    break;
                case RichTextTagType.LineSpacing:
                    if (float.TryParse(richTagValue, out float lineSpacing))
                    {
                        List<IParagraph> listLineSpaceParagraphInfos = ParagraphHelper.GetRangeParagraphInfos(paragraphInfo, anchorIndex, focusIndex);
                        for (int i = 0; i < listLineSpaceParagraphInfos.Count; i++)
                        {
                            listLineSpaceParagraphInfos[i].paragraphExtend.lineSpacing = lineSpacing;
                        }
                    }

                    break;
                case RichTextTagType.Depth:
                    // Depth is written as given. The WordArtType branch compares a character's
                    // depth with the default depth to decide whether to replace it.
                    if (float.TryParse(richTagValue, out float depth))
                    {
                        List<ICharInfo> listDepthCharInfos = ParagraphHelper.GetRangeCharInfos(paragraphInfo, anchorIndex, focusIndex);
                        for (int i = 0; i < listDepthCharInfos.Count; i++)
                        {
                            listDepthCharInfos[i].richInfo.depth = depth;
                        }
                    }

                    break;
                case RichTextTagType.Sup:
                    if (bool.TryParse(richTagValue, out bool isSup) == false)
                    {
                        isSup = true;
                    }
                    List<ICharInfo> listSupCharInfos = ParagraphHelper.GetRangeCharInfos(paragraphInfo, anchorIndex, focusIndex);
                    for (int i = 0; i < listSupCharInfos.Count; i++)
                    {
                        listSupCharInfos[i].richInfo.isSup = isSup;
                    }

                    break;
                case RichTextTagType.Sub:
                    if (bool.TryParse(richTagValue, out bool isSub) == false)
                    {
                        isSub = true;
                    }
                    List<ICharInfo> listSubCharInfos = ParagraphHelper.GetRangeCharInfos(paragraphInfo, anchorIndex, focusIndex);
                    for (int i = 0; i < listSubCharInfos.Count; i++)
                    {
                        listSubCharInfos[i].richInfo.isSub = isSub;
                    }

                    break;
                case RichTextTagType.OutlineWidth:
                    if (float.TryParse(richTagValue, out float outlineWidth))
                    {
                        List<ICharInfo> listOutlineWidthCharInfos = ParagraphHelper.GetRangeCharInfos(paragraphInfo, anchorIndex, focusIndex);
                        for (int i = 0; i < listOutlineWidthCharInfos.Count; i++)
                        {
                            // Sets the outline width on every character, replacing whatever width
                            // it had.
                            listOutlineWidthCharInfos[i].richInfo.outlineFilling.expand = outlineWidth;
                        }
                    }

                    break;
                case RichTextTagType.MinOutlineWidth:
                    if (float.TryParse(richTagValue, out float minOutlineWidth))
                    {
                        List<ICharInfo> listMinOutlineCharInfos = ParagraphHelper.GetRangeCharInfos(paragraphInfo, anchorIndex, focusIndex);
                        for (int i = 0; i < listMinOutlineCharInfos.Count; i++)
                        {
                            // Only raises widths. With a minimum of 1, a width of 0.5 becomes 1
                            // and a width of 2 stays 2.
                            if (listMinOutlineCharInfos[i].richInfo.outlineFilling.expand < minOutlineWidth)
                            {
                                listMinOutlineCharInfos[i].richInfo.outlineFilling.expand = minOutlineWidth;
                            }
                        }
                    }

                    break;
                case RichTextTagType.WordArtType:
                    if (int.TryParse(richTagValue, out int wordArtValue))
                    {
                        // Any integer is accepted and cast straight to WordArtType.
                        WordArtType wordArtType = (WordArtType)wordArtValue;
                        List<ICharInfo> listWordArtCharInfos = ParagraphHelper.GetRangeCharInfos(paragraphInfo, anchorIndex, focusIndex);
                        for (int i = 0; i < listWordArtCharInfos.Count; i++)
                        {
                            listWordArtCharInfos[i].richInfo.wordArtType = wordArtType;

                            // Turning word art off restores the default depth. Any type other than
                            // Filling moves characters still at the default depth (compared with
                            // Mathf.Approximately) to the word-art depth, and keeps a depth that
                            // was set to something else. Filling leaves depth alone.
                            if (wordArtType == WordArtType.None)
                            {
                                listWordArtCharInfos[i].richInfo.depth = Text3DSetting.Depth;
                            }
                            else if (wordArtType != WordArtType.Filling)
                            {
                                if (Mathf.Approximately(listWordArtCharInfos[i].richInfo.depth, Text3DSetting.Depth))
                                {
                                    listWordArtCharInfos[i].richInfo.depth = Text3DSetting.WordArtDepth;
                                }
                            }
                        }
                    }

                    break;
                case RichTextTagType.WordArtGlyphType:
                    if (int.TryParse(richTagValue, out int wordArtGlyphValue))
                    {
                        // Glyph type is cast from the integer in the same way as the word-art
                        // type, and it does not touch depth.
                        WordArtGlyphType wordGlyphType = (WordArtGlyphType)wordArtGlyphValue;
                        List<ICharInfo> listWordArtCharInfos = ParagraphHelper.GetRangeCharInfos(paragraphInfo, anchorIndex, focusIndex);
                        for (int i = 0; i < listWordArtCharInfos.Count; i++)
                        {
                            listWordArtCharInfos[i].richInfo.wordArtGlyphType = wordGlyphType;
                        }
                    }

                    break;
                case RichTextTagType.GradientColor:
                    try
                    {
                        if (richTagValue != null)
                        {
                            // The JSON is parsed once, and each character then receives its own
                            // Clone of it rather than the parsed instance. An exception from
                            // parsing, cloning or writing is logged and ends the branch, possibly
                            // after some characters have already changed.
                            GradientColor gradientColor = JsonUtility.FromJson<GradientColor>(richTagValue);
                            List<ICharInfo> rangeCharInfos = ParagraphHelper.GetRangeCharInfos(paragraphInfo, anchorIndex, focusIndex);
                            for (int i = 0; i < rangeCharInfos.Count; i++)
                            {
                                rangeCharInfos[i].richInfo.textFilling.gradientColor = gradientColor.Clone() as GradientColor;
                            }
                        }
                    }
                    catch (System.Exception e)
                    {
                        Log.LogError(e);
                    }

                    break;
                case RichTextTagType.EdgeGradientColor:
                    try
                    {
                        if (richTagValue != null)
                        {
                            // Same pattern as the gradient branch above, but written to the
                            // outline fill.
                            GradientColor gradientColor = JsonUtility.FromJson<GradientColor>(richTagValue);
                            List<ICharInfo> rangeCharInfos = ParagraphHelper.GetRangeCharInfos(paragraphInfo, anchorIndex, focusIndex);
                            for (int i = 0; i < rangeCharInfos.Count; i++)
                            {
                                rangeCharInfos[i].richInfo.outlineFilling.gradientColor = gradientColor.Clone() as GradientColor;
                            }
                        }
                    }
                    catch (System.Exception e)
                    {
                        Log.LogError(e);
                    }

                    break;
                case RichTextTagType.Texture:
                    try
                    {
                        if (richTagValue != null)
                        {
                            // Textures follow the same pattern of one parse and one clone per
                            // character: here for the text fill, and in the next branch for the
                            // outline fill.
                            FillingTexture texture = JsonUtility.FromJson<FillingTexture>(richTagValue);
                            List<ICharInfo> rangeCharInfos = ParagraphHelper.GetRangeCharInfos(paragraphInfo, anchorIndex, focusIndex);
                            for (int i = 0; i < rangeCharInfos.Count; i++)
                            {
                                rangeCharInfos[i].richInfo.textFilling.texture = texture.Clone() as FillingTexture;
                            }
                        }
                    }
                    catch (System.Exception e)
                    {
                        Log.LogError(e);
                    }

                    break;
                case RichTextTagType.EdgeTexture:
                    try
                    {
                        if (richTagValue != null)
                        {
                            FillingTexture texture = JsonUtility.FromJson<FillingTexture>(richTagValue);
                            List<ICharInfo> rangeCharInfos = ParagraphHelper.GetRangeCharInfos(paragraphInfo, anchorIndex, focusIndex);
                            for (int i = 0; i < rangeCharInfos.Count; i++)
                            {
                                rangeCharInfos[i].richInfo.outlineFilling.texture = texture.Clone() as FillingTexture;
                            }
                        }
                    }
                    catch (System.Exception e)
                    {
                        Log.LogError(e);
                    }

                    break;
                case RichTextTagType.FillType:
                    if (int.TryParse(richTagValue, out int fillTypeValue))
                    {
                        // Any integer is cast to FillingType. Choosing None also sets the fill's
                        // expand to 0.
                        FillingType fillingType = (FillingType)fillTypeValue;
                        if (richTagValue != null)
                        {
                            List<ICharInfo> rangeCharInfos = ParagraphHelper.GetRangeCharInfos(paragraphInfo, anchorIndex, focusIndex);
                            for (int i = 0; i < rangeCharInfos.Count; i++)
                            {
                                rangeCharInfos[i].richInfo.textFilling.fillingType = fillingType;
                                if (fillingType == FillingType.None)
                                {
                                    rangeCharInfos[i].richInfo.textFilling.expand = 0;
                                }
                            }
                        }
                    }

                    break;
                case RichTextTagType.EdgeFillType:
                    if (int.TryParse(richTagValue, out int edgeFillTypeValue))
                    {
                        // Outline counterpart of FillType: sets the outline's fill type and, for
                        // None, sets its expand to 0.
                        FillingType fillingType = (FillingType)edgeFillTypeValue;
                        if (richTagValue != null)
                        {
                            List<ICharInfo> rangeCharInfos = ParagraphHelper.GetRangeCharInfos(paragraphInfo, anchorIndex, focusIndex);
                            for (int i = 0; i < rangeCharInfos.Count; i++)
                            {
                                rangeCharInfos[i].richInfo.outlineFilling.fillingType = fillingType;
                                if (fillingType == FillingType.None)
                                {
                                    rangeCharInfos[i].richInfo.outlineFilling.expand = 0;
                                }
                            }
                        }
                    }

                    break;
            }
        }


        /// <summary>
        /// Returns the tags whose values hold across the selection, as tag/value pairs built by
        /// ConvertToRichInfo. An empty text gives defaults taken from the settings or from the
        /// input. With no input, or with select-all, every character is compared. Otherwise the
        /// input's selection decides between the caret character and the selected range. Entries
        /// with the value "False" are dropped at the end, so on/off tags appear only when they are
        /// on.
        /// </summary>
        public static List<RichTagInfo> GetSelectedTextRichTag(List<IParagraph> paragraphInfos, FlyingText3DInput textInput)
        {
            List<RichTagInfo> retRichInfos = new List<RichTagInfo>();

            RichTagInfo defaultTagInfo;

            bool isFirst;

            // Empty means there are no paragraphs, or the first paragraph has no characters; later
            // paragraphs are not looked at for this test.
            if (paragraphInfos.Count == 0 || paragraphInfos[0].charCount == 0)
            {
                defaultTagInfo = new RichTagInfo();

                IRichInfo defaultRichInfo;

                // Without an input, only the configured default font name and size are reported.
                if (textInput == null)
                {
                    defaultTagInfo.tagType = RichTextTagType.FontType;
                    defaultTagInfo.tagValue = Text3DSetting.FontName;
                    retRichInfos.Add(defaultTagInfo);

                    defaultTagInfo.tagType = RichTextTagType.Size;
                    // The size is turned into a string in the current culture, which is also the
                    // culture float.TryParse uses when SetSelectionRichEffect reads the value
                    // back.
                    defaultTagInfo.tagValue = Text3DSetting.FontSize.ToString();
                    retRichInfos.Add(defaultTagInfo);
                }
                else
                {
                    // With focus, the input's pending tags are applied as well. Size takes its
                    // parsed number and FontType its name. Bold, Italic, Underline, Strike and
                    // Shadow are switched on whatever their value, and other tag types are
                    // ignored.
                    if (textInput.IsFocus)
                    {
                        defaultTagInfo.tagType = RichTextTagType.FontType;
                        defaultTagInfo.tagValue = textInput.fontFamilyName;
                        retRichInfos.Add(defaultTagInfo);

                        defaultTagInfo.tagType = RichTextTagType.Size;
                        defaultTagInfo.tagValue = textInput.fontSize.ToString();
                        retRichInfos.Add(defaultTagInfo);

                        defaultTagInfo.tagType = RichTextTagType.Align;
                        // Alignment is reported as the enum's number, which the Align branch of
                        // SetSelectionRichEffect accepts through Enum.TryParse.
                        defaultTagInfo.tagValue = ((int)textInput.textInfo.justify).ToString();
                        retRichInfos.Add(defaultTagInfo);

                        defaultRichInfo = textInput.textInfo.richInfo;
                        for (int i = 0; i < textInput.listInputRichTag.Count; i++)
                        {
                            switch (textInput.listInputRichTag[i].richTagType)
                            {
                                case RichTextTagType.Size:
                                    if (float.TryParse(textInput.listInputRichTag[i].richTagValue, out float size))
                                    {
                                        defaultRichInfo.size = size;
                                    }

                                    break;
                                case RichTextTagType.Bold:
                                    defaultRichInfo.isBold = true;
                                    break;
                                case RichTextTagType.Italic:
                                    defaultRichInfo.isItalic = true;
                                    break;
                                case RichTextTagType.Underline:
                                    defaultRichInfo.isUnderline = true;
                                    break;
                                case RichTextTagType.Strike:
                                    defaultRichInfo.isStrike = true;
                                    break;
                                case RichTextTagType.Shadow:
                                    defaultRichInfo.isShadow = true;
                                    break;
                                case RichTextTagType.FontType:
                                    defaultRichInfo.fontFamilyName = textInput.listInputRichTag[i].richTagValue;
                                    break;
                            }
                        }
                    }
                    else
                    {
                        // Without focus, the input's font and size are reported, pending tags are
                        // ignored, and no Align entry is added.
                        defaultTagInfo.tagType = RichTextTagType.FontType;
                        defaultTagInfo.tagValue = textInput.fontFamilyName;
                        retRichInfos.Add(defaultTagInfo);

                        defaultTagInfo.tagType = RichTextTagType.Size;
                        defaultTagInfo.tagValue = textInput.fontSize.ToString();
                        retRichInfos.Add(defaultTagInfo);

                        defaultRichInfo = textInput.textInfo.richInfo;
                    }

                    // On/off effects are added only when set, and always with the value "True".
                    // Sup, Sub and fill settings are not reported in this default case.
                    if (defaultRichInfo.isBold)
                    {
                        defaultTagInfo.tagType = RichTextTagType.Bold;
                        defaultTagInfo.tagValue = "True";
                        retRichInfos.Add(defaultTagInfo);
                    }

                    if (defaultRichInfo.isItalic)
                    {
                        defaultTagInfo.tagType = RichTextTagType.Italic;
                        defaultTagInfo.tagValue = "True";
                        retRichInfos.Add(defaultTagInfo);
                    }

                    if (defaultRichInfo.isShadow)
                    {
                        defaultTagInfo.tagType = RichTextTagType.Shadow;
                        defaultTagInfo.tagValue = "True";
                        retRichInfos.Add(defaultTagInfo);
                    }

                    if (defaultRichInfo.isStrike)
                    {
                        defaultTagInfo.tagType = RichTextTagType.Strike;
                        defaultTagInfo.tagValue = "True";
                        retRichInfos.Add(defaultTagInfo);
                    }

                    if (defaultRichInfo.isUnderline)
                    {
                        defaultTagInfo.tagType = RichTextTagType.Underline;
                        defaultTagInfo.tagValue = "True";
                        retRichInfos.Add(defaultTagInfo);
                    }
                }

                return retRichInfos;
            }

            // With no input, or with select-all, the tags of every character in every paragraph
            // are compared.
            if (textInput == null || textInput.isSellectAll)
            {
                isFirst = true;
                for (int i = 0; i < paragraphInfos.Count; i++)
                {
                    IParagraph paragraph = paragraphInfos[i];
                    for (int j = 0; j < paragraph.charCount; j++)
                    {
                        // The first character seeds the result. Each later character removes a tag
                        // whose type it shares but whose value differs: if the first gives
                        // Bold=True and Size=12 and the next gives Bold=True and Size=14, only
                        // Bold=True survives. A tag that a later character does not list at all is
                        // kept.
                        if (isFirst)
                        {
                            isFirst = false;
                            retRichInfos = paragraph.charInfos[j].richInfo.ConvertToRichInfo();
                        }
                        else
                        {
                            List<RichTagInfo> tmpRichTagInfos = paragraph.charInfos[j].richInfo.ConvertToRichInfo();
                            for (int k = 0; k < tmpRichTagInfos.Count; k++)
                            {
                                for (int m = 0; m < retRichInfos.Count; m++)
                                {
                                    if (retRichInfos[m].tagType == tmpRichTagInfos[k].tagType)
                                    {
                                        if (retRichInfos[m].tagValue != tmpRichTagInfos[k].tagValue)
                                        {
                                            // The entry is removed just before the break, so the
                                            // indices shifted by RemoveAt are never read again in
                                            // this loop.
                                            retRichInfos.RemoveAt(m);
                                        }

                                        break;
                                    }
                                }
                                // Once nothing is common the scan stops early, both within a
                                // character and after each paragraph.
                                if (retRichInfos.Count == 0)
                                {
                                    break;
                                }
                            }
                        }
                    }

                    if (retRichInfos.Count == 0)
                    {
                        break;
                    }
                }
            }
            else
            {
                if (textInput != null)
                {
                    // Equal anchor and focus positions mean a caret. The result starts from the
                    // tags of the character GetCaretCharInfo returns for that position.
                    if (textInput.selectionAnchorPosition == textInput.selectionFocusPosition)
                    {
                        ICharInfo caretCharInfo = ParagraphHelper.GetCaretCharInfo(paragraphInfos, textInput.selectionAnchorPosition);
                        if (caretCharInfo == null)
                        {
                            // If no character is found, the error is logged and the result stays
                            // empty.
                            Log.LogError("Can't get caret char info.");
                        }
                        else
                        {
                            retRichInfos = caretCharInfo.richInfo.ConvertToRichInfo();
                            for (int i = 0; i < textInput.listInputRichTag.Count; i++)
                            {
                                for (int m = 0; m < retRichInfos.Count; m++)
                                {
                                    // Only the first entry of a matching type is replaced. The
                                    // pending tag is always appended, even when no entry of its
                                    // type existed before.
                                    if (retRichInfos[m].tagType == textInput.listInputRichTag[i].richTagType)
                                    {
                                        retRichInfos.RemoveAt(m);
                                        break;
                                    }
                                }
                                RichTagInfo richTagInfo = new RichTagInfo();
                                richTagInfo.tagType = textInput.listInputRichTag[i].richTagType;
                                richTagInfo.tagValue = textInput.listInputRichTag[i].richTagValue;
                                retRichInfos.Add(richTagInfo);
                            }

                            // Removals are applied after additions, so a type that is both pending
                            // and removed ends up absent.
                            for (int i = 0; i < textInput.listRemoveInputRichTag.Count; i++)
                            {
                                for (int m = 0; m < retRichInfos.Count; m++)
                                {
                                    if (retRichInfos[m].tagType == textInput.listRemoveInputRichTag[i])
                                    {
                                        retRichInfos.RemoveAt(m);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // A real selection compares the characters GetRangeCharInfos returns for
                        // the input's anchor and focus positions.
                        List<ICharInfo> listCharInfos = ParagraphHelper.GetRangeCharInfos(paragraphInfos, textInput.selectionAnchorPosition, textInput.selectionFocusPosition);
                        isFirst = true;
                        for (int j = 0; j < listCharInfos.Count; j++)
                        {
                            if (isFirst)
                            {
                                isFirst = false;
                                // Seeded from the first selected character, like the select-all
                                // case above.
                                retRichInfos = listCharInfos[j].richInfo.ConvertToRichInfo();
                            }
                            else
                            {
                                List<RichTagInfo> tmpRichTagInfos = listCharInfos[j].richInfo.ConvertToRichInfo();
                                for (int k = 0; k < tmpRichTagInfos.Count; k++)
                                {
                                    for (int m = 0; m < retRichInfos.Count; m++)
                                    {
                                        if (retRichInfos[m].tagType == tmpRichTagInfos[k].tagType)
                                        {
                                            // Unlike the select-all case, a tag is also dropped
                                            // here when the later character has it as "False",
                                            // even if the values match.
                                            if (retRichInfos[m].tagValue != tmpRichTagInfos[k].tagValue
                                                || tmpRichTagInfos[k].tagValue == "False")
                                            {
                                                retRichInfos.RemoveAt(m);
                                            }

                                            break;
                                        }
                                    }
                                    if (retRichInfos.Count == 0)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Final pass: removes each entry whose value is exactly "False" (a case-sensitive
            // string comparison), so effects that are off are not reported. The index advances
            // only when nothing is removed, because RemoveAt shifts the next entry into the
            // current slot.
            int index = 0;
            while(index< retRichInfos.Count)
            {
                if (retRichInfos[index].tagValue == "False")
                {
                    retRichInfos.RemoveAt(index);
                    continue;
                }

                if (retRichInfos[index].tagType == RichTextTagType.HasOutline && retRichInfos[index].tagValue == false.ToString())
                {
                    retRichInfos.RemoveAt(index);
                    continue;
                }

                index++;
            }

            return retRichInfos;
        }
    }
}
