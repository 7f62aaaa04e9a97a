using System;
using System.Collections.Generic;
using System.Text;

namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// Writes and cuts rich-text markup in the format AnalysisUtility parses: a head tag is
    /// &lt;name=value&gt; (&lt;name&gt; for the toggles), a tail tag &lt;/name&gt;. In encoded
    /// markup the tag brackets are \u0002 and \u0003, and the user's own '&lt;' and '&gt;' are
    /// \u0004 and \u0005.
    /// </summary>
    public static class CmdRichText
    {
        private static readonly Dictionary<RichTextTagType, string> tagNames = new Dictionary<RichTextTagType, string>
        {
            { RichTextTagType.Color, "color" },
            { RichTextTagType.Size, "size" },
            { RichTextTagType.Bold, "b" },
            { RichTextTagType.Italic, "i" },
            { RichTextTagType.Underline, "u" },
            { RichTextTagType.Strike, "s" },
            { RichTextTagType.Align, "align" },
            { RichTextTagType.Kerning, "kerning" },
            { RichTextTagType.Shadow, "shadow" },
            { RichTextTagType.FontType, "font" },
            { RichTextTagType.LineSpacing, "line-spacing" },
            { RichTextTagType.Depth, "depth" },
            { RichTextTagType.Sup, "sup" },
            { RichTextTagType.Sub, "sub" },
            { RichTextTagType.Caret, "caret" },
#pragma warning disable 618
            { RichTextTagType.OutlineColor, "outline-color" },
            { RichTextTagType.HasOutline, "has-outline" },
#pragma warning restore 618
            { RichTextTagType.OutlineWidth, "outline-width" },
            { RichTextTagType.WordArtType, "wordart" },
            { RichTextTagType.Case, "case" },
            { RichTextTagType.EdgeColor, "edge-color" },
            { RichTextTagType.GradientColor, "gradient-color" },
            { RichTextTagType.EdgeGradientColor, "edge-gradient-color" },
            { RichTextTagType.WordArtGlyphType, "wordart-glyph" },
            { RichTextTagType.FillType, "fill-type" },
            { RichTextTagType.EdgeFillType, "edge-fill-type" },
            { RichTextTagType.Texture, "texture" },
            { RichTextTagType.EdgeTexture, "edge-texture" },
            { RichTextTagType.MinOutlineWidth, "min-outline-width" },
        };

        /// <summary>
        /// The tag type a tag name stands for, whatever its case; None for an unknown name.
        /// </summary>
        public static RichTextTagType TagType(string tagName)
        {
            foreach (var pair in tagNames)
            {
                if (string.Equals(pair.Value, tagName, StringComparison.OrdinalIgnoreCase))
                {
                    return pair.Key;
                }
            }
            return RichTextTagType.None;
        }

        /// <summary>
        /// The toggles take no value, so theirs is left out.
        /// </summary>
        public static string GetHeadTag(RichTextTagType tagType, string value)
        {
            switch (tagType)
            {
                case RichTextTagType.Bold:
                case RichTextTagType.Italic:
                case RichTextTagType.Underline:
                case RichTextTagType.Strike:
                case RichTextTagType.Shadow:
                case RichTextTagType.Sup:
                case RichTextTagType.Sub:
                    return "<" + tagNames[tagType] + ">";
                default:
                    return "<" + tagNames[tagType] + "=" + value + ">";
            }
        }

        public static string GetTailTag(RichTextTagType tagType)
        {
            return "</" + tagNames[tagType] + ">";
        }

        /// <summary>
        /// Encodes the tag brackets; encoding encoded text changes nothing.
        /// </summary>
        public static string EncodeUserTag(char c)
        {
            return EncodeUserTag(c.ToString());
        }

        public static string EncodeUserTag(string text)
        {
            return text.Replace('<', '\u0002').Replace('>', '\u0003');
        }

        public static string DeEncodeUserTag(string text)
        {
            return text.Replace('\u0002', '<').Replace('\u0003', '>');
        }

        /// <summary>
        /// Cuts the visible characters between anchor and focus (in either order) out of the
        /// markup. The tags open at the start are opened again in front, and every tag still open
        /// at the end is closed.
        /// </summary>
        public static string GetSelectRichText(string text, int anchor, int focus)
        {
            int start = Math.Max(0, Math.Min(anchor, focus));
            int end = Math.Max(anchor, focus);
            StringBuilder result = new StringBuilder();
            // The head tags open at the current position, with their names.
            List<KeyValuePair<string, string>> openTags = new List<KeyValuePair<string, string>>();
            int visible = 0;
            for (int i = 0; i < text.Length && visible < end; i++)
            {
                string name;
                bool isHead;
                int tagEnd = ReadTag(text, i, out name, out isHead);
                if (tagEnd > i)
                {
                    string tag = text.Substring(i, tagEnd - i + 1);
                    if (isHead)
                    {
                        openTags.Add(new KeyValuePair<string, string>(name, tag));
                    }
                    else
                    {
                        int open = openTags.FindLastIndex(t => t.Key == name);
                        if (open >= 0)
                        {
                            openTags.RemoveAt(open);
                        }
                    }
                    if (visible > start)
                    {
                        result.Append(tag);
                    }
                    i = tagEnd;
                    continue;
                }
                if (visible == start)
                {
                    foreach (var openTag in openTags)
                    {
                        result.Append(openTag.Value);
                    }
                }
                if (visible >= start)
                {
                    result.Append(text[i]);
                }
                visible++;
            }
            if (visible <= start)
            {
                return "";
            }
            for (int i = openTags.Count - 1; i >= 0; i--)
            {
                result.Append("</" + openTags[i].Key + ">");
            }
            return result.ToString();
        }

        /// <summary>
        /// Removes the tags of one type (every tag for None) from the part of the markup that
        /// starts at start and is length characters long; length shrinks by what is removed. With
        /// None what is left is plain text, so the user's escaped brackets are turned back too.
        /// </summary>
        public static string ClearFormatInRange(string text, ref int start, ref int length, RichTextTagType type)
        {
            start = Math.Max(0, Math.Min(start, text.Length));
            int end = Math.Min(text.Length, start + Math.Max(0, length));
            StringBuilder range = new StringBuilder();
            for (int i = start; i < end; i++)
            {
                string name;
                bool isHead;
                int tagEnd = ReadTag(text, i, out name, out isHead);
                if (tagEnd > i && tagEnd < end && (type == RichTextTagType.None || TagType(name) == type))
                {
                    i = tagEnd;
                    continue;
                }
                char c = text[i];
                if (type == RichTextTagType.None)
                {
                    c = c == '\u0004' ? '<' : c == '\u0005' ? '>' : c;
                }
                range.Append(c);
            }
            length = range.Length;
            return text.Substring(0, start) + range + text.Substring(end);
        }

        /// <summary>
        /// When a known tag starts at index, gives its name and kind and returns the index of its
        /// '&gt;'; otherwise returns index.
        /// </summary>
        private static int ReadTag(string text, int index, out string name, out bool isHead)
        {
            name = null;
            isHead = false;
            if (text[index] != '<')
            {
                return index;
            }
            int tagEnd = text.IndexOf('>', index);
            if (tagEnd < 0)
            {
                return index;
            }
            string content = text.Substring(index + 1, tagEnd - index - 1);
            isHead = !content.StartsWith("/");
            name = (isHead ? content : content.Substring(1)).Split('=')[0].ToLower();
            return TagType(name) == RichTextTagType.None ? index : tagEnd;
        }
    }
}
