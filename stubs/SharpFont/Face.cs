// Replacement for the SharpFont binding over FreeType, written for this project.
using System;
using System.Runtime.InteropServices;
using SharpFont.TrueType;

namespace SharpFont
{
    /// <summary>
    /// A font face (FT_Face). The constructors throw FreeTypeException when FreeType cannot open
    /// the font.
    /// </summary>
    public class Face : IDisposable
    {
        private IntPtr reference;

        // A face opened from memory reads the caller's array for as long as it lives, so the
        // array stays pinned until Dispose.
        private GCHandle memory;

        public Face(Library library, string path)
        {
            FT.Check(FT.FT_New_Face(library.Reference, path, 0, out reference));
        }

        public Face(Library library, byte[] file, int faceIndex)
        {
            memory = GCHandle.Alloc(file, GCHandleType.Pinned);
            int error = FT.FT_New_Memory_Face(library.Reference, memory.AddrOfPinnedObject(), file.Length, faceIndex, out reference);
            if (error != 0)
            {
                memory.Free();
                throw new FreeTypeException(error);
            }
        }

        private unsafe FaceRec* Rec
        {
            get { return (FaceRec*)reference; }
        }

        public unsafe string FamilyName
        {
            get { return Marshal.PtrToStringUTF8(Rec->family_name); }
        }

        /// <summary>
        /// Font units per em square.
        /// </summary>
        public unsafe ushort UnitsPerEM
        {
            get { return Rec->units_per_EM; }
        }

        /// <summary>
        /// The box enclosing all glyphs, in font units.
        /// </summary>
        public unsafe BBox BBox
        {
            get { return Rec->bbox; }
        }

        public unsafe bool IsSfnt
        {
            get { return (Rec->face_flags & (1L << 3)) != 0; } // FT_FACE_FLAG_SFNT
        }

        /// <summary>
        /// The slot that LoadGlyph loads into.
        /// </summary>
        public unsafe GlyphSlot Glyph
        {
            get { return new GlyphSlot(Rec->glyph); }
        }

        /// <summary>
        /// The nominal size in points (26.6), at the given dpi. A width or resolution of 0 takes
        /// the other value, so SetCharSize(0, 1024, 0, 72) gives 1024 pixels per em.
        /// </summary>
        public void SetCharSize(Fixed26Dot6 width, Fixed26Dot6 height, uint horizontalResolution, uint verticalResolution)
        {
            FT.Check(FT.FT_Set_Char_Size(reference, width.Value, height.Value, horizontalResolution, verticalResolution));
        }

        /// <summary>
        /// The glyph index of a character code in the current charmap, 0 if the font has none.
        /// </summary>
        public uint GetCharIndex(uint charCode)
        {
            return FT.FT_Get_Char_Index(reference, charCode);
        }

        public void LoadGlyph(uint glyphIndex, LoadFlags flags, LoadTarget target)
        {
            FT.Check(FT.FT_Load_Glyph(reference, glyphIndex, (int)flags | (int)target));
        }

        public uint GetSfntNameCount()
        {
            return FT.FT_Get_Sfnt_Name_Count(reference);
        }

        public SfntName GetSfntName(uint index)
        {
            SfntName name;
            FT.Check(FT.FT_Get_Sfnt_Name(reference, index, out name));
            return name;
        }

        public void Dispose()
        {
            if (reference != IntPtr.Zero)
            {
                FT.FT_Done_Face(reference);
                reference = IntPtr.Zero;
            }
            if (memory.IsAllocated)
                memory.Free();
        }
    }
}
