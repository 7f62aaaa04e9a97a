/*
 * Holds the layout and rendering state of one laid-out character: its glyph mesh data, measured
 * size, position, offsets, scale and spacing. Most style properties pass through to charInfo and
 * its rich text info, so charInfo must be set before any of them is read. The few setters write
 * back into that shared info. Clone gives a shallow copy of a word's state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PriviZo.FlyingText3D
{
	public class WordInfo:ICloneable
	{
		/// <summary>
		/// Counts are kept per rich text effect type, and this dictionary is shared with any clone.
		/// </summary>
		public Dictionary<RichTextTagType, int> richEffectVerticeCount = new Dictionary<RichTextTagType, int>();

	    /// <summary>
	    /// Always reports true, whatever the actual outline settings are.
	    /// </summary>
	    [Obsolete("Don't use this.")]
        public bool hasOutline { get { return true; } }

		public int index;
	    public ICharInfo charInfo;

        public SharpFontMeshInfo glyphData;
	    public float width;
	    public float height;
        public Rect rectFont;
	    public float padding;
	    public float wordLineHeight;

		public float positionX;
		public float positionY;

	    public Vector2 meshOffset;
	    public float verticalTextMeshOffsetY;
	    public Transform transform;
	    public float baseScale;
	    public float scaleFactor;

		public float spaceAdd;
		public float spacePercent;


		public char character { get { return charInfo.charStr; } }
		public CharType charType { get { return charInfo.charType; } }
		public string extendStr { get { return charInfo.extendStr; } }

		public float size { get { return charInfo.richInfo.size; } }
		public float characterSpacing { get { return charInfo.richInfo.characterSpacing; } }
		/// <summary>
		/// The setter writes into the rich info object held by charInfo, so every WordInfo sharing
		/// that charInfo sees the new color.
		/// </summary>
		[Obsolete("Please use textFilling.color replace.")]
		public Color32 color { get { return charInfo.richInfo.color; } set { charInfo.richInfo.color = value; } }
		public Filling textFilling { get { return charInfo.richInfo.textFilling; } }
		public Filling outlineFilling { get { return charInfo.richInfo.outlineFilling; } }
		public Color32 backgroundColor { get { return charInfo.richInfo.backgroundColor; } set { charInfo.richInfo.backgroundColor = value; } }
		public string fontFamilyName { get { return charInfo.richInfo.fontFamilyName; } set { charInfo.richInfo.fontFamilyName = value; } }
		public float depth { get { return charInfo.richInfo.depth; } }

		[Obsolete("Please use outlineFilling.color replace.")]
		public Color32 outlineColor { get { return outlineFilling.color; } }
		/// <summary>
		/// Reads the outline filling's expand value, so a zero expand gives a zero width.
		/// </summary>
		[Obsolete("Please use outlineFilling.expand replace.")]
		public float outlineWidth { get { return charInfo.richInfo.outlineFilling.expand; } }

		public WordArtType wordArtType { get { return charInfo.richInfo.wordArtType; } }
		public WordArtGlyphType wordArtGlyphType { get { return charInfo.richInfo.wordArtGlyphType; } }

		public bool isUnderline { get { return charInfo.richInfo.isUnderline; } }
		public bool isStrike { get { return charInfo.richInfo.isStrike; } }
		public bool isBold { get { return charInfo.richInfo.isBold; } }
		public bool isItalic { get { return charInfo.richInfo.isItalic; } }
		public bool isShadow { get { return charInfo.richInfo.isShadow; } }

		public bool isSup { get { return charInfo.richInfo.isSup; } }
		public float supOffsetPercent { get { return charInfo.richInfo.supOffsetPercent; } }
		public bool isSub { get { return charInfo.richInfo.isSub; } }
		public float subOffsetPercent { get { return charInfo.richInfo.subOffsetPercent; } }

		public ICharHyperlinkInfo hyperlinkInfo { get { return charInfo.hyperlinkInfo; } }
		/// <summary>
		/// False when there is no hyperlink info at all, not only when its flag is off.
		/// </summary>
		public bool hasHyperlink { get { return hyperlinkInfo != null && hyperlinkInfo.hasHyperlink; } }


	    public object Clone()
	    {
	        // MemberwiseClone copies value fields such as position and size but shares references,
	        // so the clone uses the same charInfo, transform and effect count dictionary as the
	        // original.
	        return this.MemberwiseClone();
	    }
    }
}
