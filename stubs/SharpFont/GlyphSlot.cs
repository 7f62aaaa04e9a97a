// Replacement for the SharpFont binding over FreeType, written for this project.
using System;

namespace SharpFont
{
    /// <summary>
    /// A face's glyph slot (FT_GlyphSlot), holding the glyph last loaded by Face.LoadGlyph.
    /// </summary>
    public class GlyphSlot
    {
        private readonly IntPtr reference;

        internal GlyphSlot(IntPtr reference)
        {
            this.reference = reference;
        }

        public unsafe GlyphMetrics Metrics
        {
            get { return ((GlyphSlotRec*)reference)->metrics; }
        }

        /// <summary>
        /// The loaded glyph's outline. It stays the slot's own outline, so Reverse changes it in
        /// place and the next LoadGlyph replaces it.
        /// </summary>
        public unsafe Outline Outline
        {
            get { return new Outline((IntPtr)(&((GlyphSlotRec*)reference)->outline)); }
        }
    }
}
