/*
 * Turns a rich-text string into a list of styled characters. AnalysisText scans for angle-bracket
 * tags and has GetTagData split each one into a name, a value and an opening-or-closing flag. It
 * removes the tags it knows and records a CommandData at the position in the stripped text where
 * each removed tag stood. ParseText then walks the stripped characters in order and applies every
 * command whose index matches the current character to running style values seeded from a default
 * IRichInfo. It copies those values into one CharInfo per character. ParseTextWithHyperlink adds
 * one hyperlink record to that result, and ParseChar measures a single character's font box.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PriviZo.Hyperlink;

namespace PriviZo.FlyingText3D
{
    public class AnalysisUtility
    {
        /// <summary>
        /// Analysis command in text
        /// </summary>
        public static List<char> AnalysisText(string text, out List<CommandData> commandData)
        {
            // The out list is set before the null check, so a caller always gets a list; null text
            // logs an error and yields two empty lists.
            commandData = new List<CommandData>();
            if (text == null)
            {
                Log.LogError("Text can't null.");
                return new List<char>();
            }
            // Null characters are dropped before scanning, so they take no part in tag positions
            // and never reach the output.
            text = text.Replace("\0", "");
            int startIndex = 0;
            // Each pass handles one '<'. A removed tag shifts the later text left, so tagStart is
            // also the index, in the final character list, of the first character after the tag:
            // in "a<b>c" the bold command gets index 1, the index of 'c'. These indexes never
            // decrease, which ParseText relies on.
            int tagStart = text.IndexOf('<', startIndex);
            while (tagStart != -1)
            {
                // The search starts at tagStart, so a plain '>' before the current '<' stays text
                // and does not end the scan.
                int tagEnd = text.IndexOf('>', tagStart);
                // With no '>' after the current '<', scanning stops and the rest of the text, that
                // '<' included, stays as plain characters.
                if (tagEnd == -1 || tagEnd < tagStart)
                {
                    break;
                }

                string tagContent = text.Substring(tagStart + 1, tagEnd - tagStart - 1);
                // After a removal the next search starts at the same spot, where the following
                // text now sits, so adjacent tags such as "<b><i>" are both found.
                startIndex = tagStart;
                bool headTag = false;
                bool isRemove = false;
                // When GetTagData returns false the content is not a tag: isRemove stays false and
                // the brackets remain as text.
                if (GetTagData(ref tagContent, out string outTag, out string outData, out headTag))
                {
                    // Only the tag name is lower-cased, so "<SIZE=2>" matches. Values keep their
                    // case: align compares them as written, and color lower-cases them only for
                    // the name lookup.
                    outTag = outTag.ToLower();

                    switch (outTag)
                    {
                        case "size":
                            // The numeric tags share one rule. An opening tag whose value does not
                            // parse adds no command but is still removed. A closing tag always
                            // adds one, with the failed parse leaving 0 as data, and ParseText
                            // ignores the data for closing commands.
                            if (float.TryParse(outData, out float size) || headTag == false)
                            {
                                commandData.Add(new CommandData(tagStart, Command.Size, size, headTag));
                            }
                            isRemove = true;
                            break;
                        case "color":
                            // A closing tag has an empty value, so HexToColor fails and the
                            // command is added with white as data. An opening tag whose value is
                            // not "#RRGGBB" is looked up by lower-cased name in
                            // FlyingText._colorDictionary; an unknown name adds no command, but
                            // the tag is still removed.
                            if (HexToColor(outData, out var color) || headTag == false)
                            {
                                commandData.Add(new CommandData(tagStart, Command.Color, color, headTag));
                            }
                            else
                            {
                                outData = outData.ToLower();
                                if (FlyingText._colorDictionary.ContainsKey(outData))
                                {
                                    commandData.Add(new CommandData(tagStart, Command.Color, FlyingText._colorDictionary[outData], headTag));
                                }
                            }
                            isRemove = true;
                            break;
                        case "b":
                            commandData.Add(new CommandData(tagStart, Command.Bold, null, headTag));
                            isRemove = true;
                            break;
                        case "i":
                            commandData.Add(new CommandData(tagStart, Command.Italic, null, headTag));
                            isRemove = true;
                            break;
                        case "u":
                            commandData.Add(new CommandData(tagStart, Command.Underline, null, headTag));
                            isRemove = true;
                            break;
                        case "s":
                            commandData.Add(new CommandData(tagStart, Command.Strike, null, headTag));
                            isRemove = true;
                            break;
                        case "shadow":
                            commandData.Add(new CommandData(tagStart, Command.Shadow, null, headTag));
                            isRemove = true;
                            break;
                        case "font":
                            commandData.Add(new CommandData(tagStart, Command.Font, outData, headTag));
                            isRemove = true;
                            break;
                        case "zpos":
                            if (float.TryParse(outData, out float zpos) || headTag == false)
                            {
                                commandData.Add(new CommandData(tagStart, Command.Zpos, zpos, headTag));
                            }
                            isRemove = true;
                            break;
                        case "depth":
                            if (float.TryParse(outData, out float depth) || headTag == false)
                            {
                                // Only opening tags are clamped: "<depth=-2>" records depth 0.
                                if (headTag && depth < 0)
                                {
                                    depth = 0;
                                }
                                commandData.Add(new CommandData(tagStart, Command.Depth, depth, headTag));
                            }
                            isRemove = true;
                            break;
                        case "space":
                            if (float.TryParse(outData, out float space) || headTag == false)
                            {
                                commandData.Add(new CommandData(tagStart, Command.Space, space, headTag));
                            }
                            isRemove = true;
                            break;
                        case "align":
                            // The values are matched case-sensitively, so "<align=Center>" adds no
                            // command but is still removed. A closing align tag adds a command
                            // whose data is the empty value.
                            if (outData == "left")
                            {
                                commandData.Add(new CommandData(tagStart, Command.Justify, Justify.Left, headTag));
                            }
                            else if (outData == "right")
                            {
                                commandData.Add(new CommandData(tagStart, Command.Justify, Justify.Right, headTag));
                            }
                            else if (outData == "center" || outData == "centre")
                            {
                                commandData.Add(new CommandData(tagStart, Command.Justify, Justify.Center, headTag));
                            }
                            else if (outData == "block")
                            {
                                commandData.Add(new CommandData(tagStart, Command.Justify, Justify.Block, headTag));
                            }
                            else if (outData == "stretch")
                            {
                                commandData.Add(new CommandData(tagStart, Command.Justify, Justify.Stretch, headTag));
                            }
                            else if (headTag == false)
                            {
                                commandData.Add(new CommandData(tagStart, Command.Justify, outData, headTag));
                            }
                            isRemove = true;
                            break;
                        case "kerning":
                            if (float.TryParse(outData, out float kerning) || headTag == false)
                            {
                                commandData.Add(new CommandData(tagStart, Command.Kerning, kerning, headTag));
                            }
                            isRemove = true;
                            break;
                        case "sup":
                            commandData.Add(new CommandData(tagStart, Command.sup, null, headTag));
                            isRemove = true;
                            break;
                        case "sub":
                            commandData.Add(new CommandData(tagStart, Command.sub, null, headTag));
                            isRemove = true;
                            break;
                        case "caret":
                            // Unlike the other value tags, isRemove is set only when a command is
                            // added. An opening caret tag whose value bool.TryParse rejects is
                            // therefore left in the text.
                            if (bool.TryParse(outData, out bool caret) || headTag == false)
                            {
                                commandData.Add(new CommandData(tagStart, Command.Caret, caret, headTag));
                                isRemove = true;
                            }
                            break;
                        case "outline-color":
                            // These four values are stored as raw strings; ParseText parses
                            // outline colour, outline width and word-art type when it applies
                            // them.
                            commandData.Add(new CommandData(tagStart, Command.OutlineColor, outData, headTag));
                            isRemove = true;
                            break;
                        case "outline-width":
                            commandData.Add(new CommandData(tagStart, Command.OutlineWidth, outData, headTag));
                            isRemove = true;
                            break;
                        case "has-outline":
                            commandData.Add(new CommandData(tagStart, Command.HasOutline, outData, headTag));
                            isRemove = true;
                            break;
                        case "wordart":
                            commandData.Add(new CommandData(tagStart, Command.WordArtType, outData, headTag));
                            isRemove = true;
                            break;
                        default:
                            // Names that CmdRichText.TagType recognises but that have no case here
                            // are removed without a command; any other name stays in the text.
                            if (CmdRichText.TagType(outTag) != RichTextTagType.None)
                            {
                                isRemove = true;
                            }
                            break;
                    }
                }
                if (isRemove)
                {
                    text = text.Remove(tagStart, tagEnd - tagStart + 1);
                }
                else
                {
                    // The scan goes on just after the '<' of a tag left in place, so it cannot find
                    // the same '<' again, and a plain '<' does not hide a tag that follows it.
                    startIndex = tagStart + 1;
                }

                // startIndex is either the removed tag's position or one past a kept '<', so the
                // scan always moves forward through the text.
                tagStart = text.IndexOf('<', startIndex);
            }

            var result = new List<char>(text.ToCharArray());
            for (int i = 0; i < result.Count;)
            {
                if (result[i] == '\0')
                {
                    result.RemoveAt(i);
                    continue;
                }
                i++;
            }
            return result;
        }

        /// <summary>
        /// Parse RichText
        /// </summary>
        public static List<ICharInfo> ParseText(string text)
        {
            // The style starts from whatever RichInfo.SetDefautValue fills in.
            RichInfo defaultProperty = new RichInfo();
            defaultProperty.SetDefautValue();
            return ParseText(text, defaultProperty);
        }

        /// <summary>
        /// Parse RichText
        /// </summary>
        public static List<ICharInfo> ParseText(string text, RichInfo defaultProperty)
        {
            // The cast selects the IRichInfo overload; without it the call would bind back to this
            // RichInfo overload and recurse.
            return ParseText(text, (IRichInfo)defaultProperty);
        }

        /// <summary>
        /// Parse RichText
        /// </summary>
        public static List<ICharInfo> ParseText(string text, IRichInfo defaultProperty)
        {
            if (text == null)
            {
                Log.LogError("Text can't null.");
                return new List<ICharInfo>();
            }
            // strList is the tag-free text and commands holds the tag effects, with their indexes
            // pointing into strList.
            var strList = AnalysisText(text, out var commands);
            // The original length is an upper bound, since tag removal only shortens the text.
            var charInfos = new List<ICharInfo>(text.Length);

            // These running values hold the current style. A closing tag resets a value to the
            // default, not to the value of an enclosing tag: in "<size=2><size=3>a</size>b", 'b'
            // gets the default size, not 2.
            float size = defaultProperty.size;
            float space = defaultProperty.characterSpacing;
            Color32 color = defaultProperty.color;
            string fontFamily = defaultProperty.fontFamilyName;
            float depth = defaultProperty.depth;
            float outlineWidth = defaultProperty.outlineWidth;
            WordArtType wordArtType = defaultProperty.wordArtType;
            Color32 outlineColor = defaultProperty.outlineColor;
            bool isUnderLine = defaultProperty.isUnderline;
            bool isStrike = defaultProperty.isStrike;
            bool isBold = defaultProperty.isBold;
            bool isItalic = defaultProperty.isItalic;
            bool isShadow = defaultProperty.isShadow;
            bool isSup = defaultProperty.isSup;
            bool isSub = defaultProperty.isSub;

            // Because the command indexes never decrease, a single cursor through the list is
            // enough.
            int commandIndex = 0;
            var commandData = commands.Count > 0 ? commands[0] : null;

            for (int i = 0; i < strList.Count; i++)
            {
                // The while loop applies every command at the current index, such as both commands
                // in "<b><i>x". Commands indexed at strList.Count, from tags at the very end, are
                // never reached, and no character follows them.
                while (commandData != null && commandData.index == i)
                {
                    // Commands with no case here, such as Zpos, Justify, Caret and HasOutline, are
                    // passed over without effect.
                    switch (commandData.command)
                    {
                        case Command.Size:
                            if (commandData.isHeadtag)
                            {
                                size = (float)commandData.data;
                            }
                            else
                            {
                                size = defaultProperty.size;
                            }
                            break;
                        case Command.Color:
                            if (commandData.isHeadtag)
                            {
                                // The data stored by AnalysisText is unboxed as Color and
                                // converted to Color32 on assignment.
                                color = (Color)commandData.data;
                            }
                            else
                            {
                                color = defaultProperty.color;
                            }
                            break;
                        case Command.Font:
                            if (commandData.isHeadtag)
                            {
                                fontFamily = (string)commandData.data;
                            }
                            else
                            {
                                fontFamily = defaultProperty.fontFamilyName;
                            }
                            break;
                        case Command.Depth:
                            if (commandData.isHeadtag)
                            {
                                depth = (float)commandData.data;
                            }
                            else
                            {
                                depth = defaultProperty.depth;
                            }
                            break;
                        case Command.Bold:
                            // Flags take the tag's opening state directly, so a closing "</b>"
                            // sets bold off even when the default is bold.
                            isBold = commandData.isHeadtag;
                            break;
                        case Command.Italic:
                            isItalic = commandData.isHeadtag;
                            break;
                        // Space and kerning both write the character spacing.
                        case Command.Space:
                        case Command.Kerning:
                            if (commandData.isHeadtag)
                            {
                                space = (float)commandData.data;
                            }
                            else
                            {
                                space = defaultProperty.characterSpacing;
                            }
                            break;
                        case Command.Underline:
                            isUnderLine = commandData.isHeadtag;
                            break;
                        case Command.Strike:
                            isStrike = commandData.isHeadtag;
                            break;
                        case Command.Shadow:
                            isShadow = commandData.isHeadtag;
                            break;
                        case Command.sup:
                            {
                                isSup = commandData.isHeadtag;
                                break;
                            }
                        case Command.sub:
                            {
                                isSub = commandData.isHeadtag;
                                break;
                            }
                        case Command.OutlineColor:
                            if (commandData.isHeadtag)
                            {
                                // A value that is not "#RRGGBB" leaves the outline colour as it is.
                                if (HexToColor((string)commandData.data, out Color hexOutlineColor))
                                    outlineColor = hexOutlineColor;
                            }
                            else
                            {
                                // Closing outline tags reset to the Text3DSetting values, not to
                                // defaultProperty.
                                outlineColor = Text3DSetting.OutlineColor;
                            }
                            break;
                        case Command.OutlineWidth:
                            if (commandData.isHeadtag)
                            {
                                // A value that does not parse sets outlineWidth to 0 through
                                // TryParse's out parameter: "<outline-width=abc>" gives width 0.
                                float.TryParse((string)commandData.data, out outlineWidth);
                            }
                            else
                            {
                                outlineWidth = Text3DSetting.OutlineWidth;
                            }
                            break;
                        case Command.WordArtType:
                            if (commandData.isHeadtag)
                            {
                                // A value that does not parse leaves 0, which is then cast to
                                // WordArtType; a closing tag gives None.
                                int.TryParse((string)commandData.data, out int value);
                                wordArtType = (WordArtType)value;
                            }
                            else
                            {
                                wordArtType = WordArtType.None;
                            }
                            break;
                    }
                    // The cursor moves on after each applied command and becomes null once the
                    // list is used up, which ends the inner loop for good.
                    if (++commandIndex < commands.Count)
                    {
                        commandData = commands[commandIndex];
                    }
                    else
                    {
                        commandData = null;
                    }
                }
                CharInfo charinfo = new CharInfo();
                charinfo.charStr = strList[i];
                // Characters with codes 4 and 5 are not '<' or '>' in the input, so AnalysisText
                // does not treat them as tag brackets; here they come out as '<' and '>'.
                if (charinfo.charStr == 4)
                {
                    charinfo.charStr = '<';
                }
                else if (charinfo.charStr == 5)
                {
                    charinfo.charStr = '>';
                }

                // Each CharInfo gets a snapshot of the running values, so later commands do not
                // change characters already added.
                charinfo.fontFamilyName = fontFamily;
                charinfo.size = size;
                charinfo.richInfo.textFilling.color = color;
                charinfo.depth = depth;
                charinfo.characterSpacing = space;
                charinfo.richInfo.outlineFilling.expand = outlineWidth;
                charinfo.richInfo.outlineFilling.color = outlineColor;
                charinfo.isUnderline = isUnderLine;
                charinfo.wordArtType = wordArtType;
                charinfo.isStrike = isStrike;
                charinfo.isBold = isBold;
                charinfo.isItalic = isItalic;
                charinfo.isShadow = isShadow;
                charinfo.isSup = isSup;
                charinfo.isSub = isSub;
                charInfos.Add(charinfo);
            }
            return charInfos;
        }

        /// <summary>
        /// Lays one character out in the default style: its rectFont is the bounding box of the
        /// font that draws it, at the default size.
        /// </summary>
        public static WordInfo ParseChar(char character)
        {
            WordInfo wordInfo = new WordInfo();
            wordInfo.charInfo = new CharInfo();
            wordInfo.charInfo.charStr = character;
            // GetCanGenerateFont picks the font for this character, starting from wordInfo's own
            // family name.
            SharpFontInfo font = FlyingText.GetCanGenerateFont(character, wordInfo.fontFamilyName);
            // scaleFactor turns font units into layout units. For example, unitsPerEM 1000 and
            // size 2 give 0.002, so a fontXMax of 500 becomes xMax 1.
            wordInfo.baseScale = 1f / font.unitsPerEM;
            wordInfo.scaleFactor = wordInfo.baseScale * wordInfo.size;
            wordInfo.rectFont = new Rect();
            wordInfo.rectFont.xMin = font.fontXMin * wordInfo.scaleFactor;
            wordInfo.rectFont.xMax = font.fontXMax * wordInfo.scaleFactor;
            wordInfo.rectFont.yMin = font.fontYMin * wordInfo.scaleFactor;
            wordInfo.rectFont.yMax = font.fontYMax * wordInfo.scaleFactor;
            return wordInfo;
        }

        /// <summary>
        /// Parse RichText with hyperlink
        /// </summary>
        public static List<ICharInfo> ParseTextWithHyperlink(string text, IHyperlinkData hyperlinkData)
        {
            // The text is parsed in the default style; only the hyperlink data is added here.
            var charInfos = ParseText(text);
            // One hyperlinkInfo is built, starting with isClicked false, and assigned to every
            // character of the text.
            CharHyperlinkInfo hyperlinkInfo = new CharHyperlinkInfo();
            hyperlinkInfo.isClicked = false;
            hyperlinkInfo.hyperlinkData = hyperlinkData;
            if (charInfos != null)
            {
                for (int i = 0; i < charInfos.Count; i++)
                {
                    charInfos[i].hyperlinkInfo = hyperlinkInfo;
                }
            }
            return charInfos;
        }

        /// <summary>
        /// Splits tag content into a name, a value and whether it is an opening tag, and returns
        /// false when it is not a tag. Every character in FlyingText._removeChars is stripped
        /// first. Exactly one '=' gives an opening tag with a value, even after a '/', so "/size=3"
        /// yields the name "/size". A leading '/' without '=' gives a closing tag named by the
        /// rest. Otherwise CmdRichText.TagType decides: None means not a tag, and bold, italic,
        /// underline, strike, shadow, sub and sup count as opening tags. Any other recognised name
        /// without a value is reported as not opening, so the caller handles it like a closing tag.
        /// </summary>
        static bool GetTagData(ref string s, out string tag, out string data, out bool isHeadTag)
        {
            isHeadTag = false;
            if (s.IndexOfAny(FlyingText._removeChars) != -1)
            {
                s = string.Join("", s.Split(FlyingText._removeChars));
            }
            string[] tagMsg = s.Split('=');
            if (tagMsg.Length != 2)
            {
                tag = "";
                data = "";
                if (s.StartsWith("/"))
                {
                    tag = s.Substring(1);
                    return true;
                }
                var tagType = CmdRichText.TagType(s);
                if (tagType == RichTextTagType.None)
                {
                    return false;
                }
                else
                {
                    if (tagType == RichTextTagType.Bold ||
                        tagType == RichTextTagType.Italic ||
                        tagType == RichTextTagType.Underline ||
                        tagType == RichTextTagType.Strike ||
                        tagType == RichTextTagType.Shadow ||
                        tagType == RichTextTagType.Sub ||
                        tagType == RichTextTagType.Sup)
                    {
                        isHeadTag = true;
                        tag = s;
                        return true;
                    }
                    else
                    {
                        tag = s;
                        return true;
                    }
                }
            }
            else
            {
                tag = tagMsg[0];
                data = tagMsg[1];
                isHeadTag = true;
                return true;
            }
        }

        /// <summary>
        /// Accepts only "#RRGGBB" and returns an opaque colour. Characters that are not hex give
        /// false, as for any other value that is not a hex colour.
        /// </summary>
        static bool HexToColor(string hex, out Color color)
        {
            // On failure the out colour is white, which is what a closing color tag records.
            color = Color.white;
            if (hex.Length != 7 || !hex.StartsWith("#"))
            {
                return false;
            }
            else
            {
                // Each pair of hex digits becomes one byte: "#FF8000" gives r 255, g 128, b 0 and
                // alpha 255.
                hex = hex.Substring(1);
                if (!byte.TryParse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber, null, out byte r)
                    || !byte.TryParse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber, null, out byte g)
                    || !byte.TryParse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber, null, out byte b))
                {
                    return false;
                }
                color = new Color32(r, g, b, 255);
                return true;
            }
        }

    }
}
