// Replacement for the SharpFont binding over FreeType, written for this project.
// The FreeType entry points and mirrors of the C structs that are read directly. The layouts are
// those of 64-bit Linux (LP64, so C `long`, FT_Long and FT_Pos are 64-bit), the same on x86-64
// and arm64. Struct mirrors stop after the last field this binding reads.
using System;
using System.Runtime.InteropServices;
using SharpFont.TrueType;

namespace SharpFont
{
    internal static class FT
    {
        private const string Lib = "libfreetype.so.6";

        [DllImport(Lib)]
        public static extern int FT_Init_FreeType(out IntPtr library);

        [DllImport(Lib)]
        public static extern int FT_Done_FreeType(IntPtr library);

        [DllImport(Lib)]
        public static extern int FT_New_Face(IntPtr library, [MarshalAs(UnmanagedType.LPUTF8Str)] string path, long faceIndex, out IntPtr face);

        [DllImport(Lib)]
        public static extern int FT_New_Memory_Face(IntPtr library, IntPtr fileBase, long fileSize, long faceIndex, out IntPtr face);

        [DllImport(Lib)]
        public static extern int FT_Done_Face(IntPtr face);

        [DllImport(Lib)]
        public static extern int FT_Set_Char_Size(IntPtr face, long charWidth, long charHeight, uint horizontalResolution, uint verticalResolution);

        [DllImport(Lib)]
        public static extern uint FT_Get_Char_Index(IntPtr face, ulong charCode);

        [DllImport(Lib)]
        public static extern int FT_Load_Glyph(IntPtr face, uint glyphIndex, int loadFlags);

        [DllImport(Lib)]
        public static extern uint FT_Get_Sfnt_Name_Count(IntPtr face);

        [DllImport(Lib)]
        public static extern int FT_Get_Sfnt_Name(IntPtr face, uint index, out SfntName name);

        [DllImport(Lib)]
        public static extern int FT_Outline_Decompose(IntPtr outline, ref OutlineFuncsRec funcs, IntPtr user);

        [DllImport(Lib)]
        public static extern Orientation FT_Outline_Get_Orientation(IntPtr outline);

        [DllImport(Lib)]
        public static extern void FT_Outline_Reverse(IntPtr outline);

        /// <summary>
        /// Throws for any FreeType error code other than 0 (FT_Err_Ok).
        /// </summary>
        public static void Check(int error)
        {
            if (error != 0)
                throw new FreeTypeException(error);
        }
    }

    // FT_FaceRec, up to glyph.
    [StructLayout(LayoutKind.Sequential)]
    internal struct FaceRec
    {
        public long num_faces;
        public long face_index;
        public long face_flags;
        public long style_flags;
        public long num_glyphs;
        public IntPtr family_name;
        public IntPtr style_name;
        public int num_fixed_sizes;
        public IntPtr available_sizes;
        public int num_charmaps;
        public IntPtr charmaps;
        public IntPtr generic_data;
        public IntPtr generic_finalizer;
        public BBox bbox;
        public ushort units_per_EM;
        public short ascender;
        public short descender;
        public short height;
        public short max_advance_width;
        public short max_advance_height;
        public short underline_position;
        public short underline_thickness;
        public IntPtr glyph;
    }

    // FT_GlyphSlotRec, up to outline.
    [StructLayout(LayoutKind.Sequential)]
    internal struct GlyphSlotRec
    {
        public IntPtr library;
        public IntPtr face;
        public IntPtr next;
        public uint glyph_index;
        public IntPtr generic_data;
        public IntPtr generic_finalizer;
        public GlyphMetrics metrics;
        public long linearHoriAdvance;
        public long linearVertAdvance;
        public FTVector advance;
        public int format;
        public BitmapRec bitmap;
        public int bitmap_left;
        public int bitmap_top;
        public OutlineRec outline;
    }

    // FT_Bitmap. It is a struct of its own so that it is 8-byte aligned in GlyphSlotRec, as in C.
    [StructLayout(LayoutKind.Sequential)]
    internal struct BitmapRec
    {
        public uint rows;
        public uint width;
        public int pitch;
        public IntPtr buffer;
        public ushort num_grays;
        public byte pixel_mode;
        public byte palette_mode;
        public IntPtr palette;
    }

    // FT_Outline.
    [StructLayout(LayoutKind.Sequential)]
    internal struct OutlineRec
    {
        public short n_contours;
        public short n_points;
        public IntPtr points;
        public IntPtr tags;
        public IntPtr contours;
        public int flags;
    }

    // FT_Outline_Funcs.
    [StructLayout(LayoutKind.Sequential)]
    internal struct OutlineFuncsRec
    {
        public IntPtr move_to;
        public IntPtr line_to;
        public IntPtr conic_to;
        public IntPtr cubic_to;
        public int shift;
        public long delta;
    }
}
