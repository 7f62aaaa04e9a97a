// Replacement for the SharpFont binding over FreeType, written for this project.
using System;
using System.Runtime.InteropServices;

namespace SharpFont.TrueType
{
    /// <summary>
    /// A record of the sfnt 'name' table, laid out as FT_SfntName. The string is FreeType's, not
    /// null-terminated, and valid while the face is open.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct SfntName
    {
        private PlatformId platformId;
        private ushort encodingId;
        private ushort languageId;
        private ushort nameId;
        private IntPtr stringPtr;
        private uint stringLen;

        public PlatformId PlatformId
        {
            get { return platformId; }
        }

        public ushort EncodingId
        {
            get { return encodingId; }
        }

        public ushort LanguageId
        {
            get { return languageId; }
        }

        public ushort NameId
        {
            get { return nameId; }
        }

        public IntPtr StringPtr
        {
            get { return stringPtr; }
        }

        /// <summary>
        /// The string length in bytes.
        /// </summary>
        public uint StringLen
        {
            get { return stringLen; }
        }
    }
}
