namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// The names of the shared materials and textures: each is the Resources path that
    /// FlyingText.Initialize loads it from and the key it is pooled under in ObjectPool.
    /// </summary>
    public static class StringDefine
    {
        public const string TEXT_3D_MAINT = "FlyingText3D/Materials/Text3DMain";
        public const string EDGE_MAT = "FlyingText3D/Materials/Edge";
        public const string ART2_NEON_EDGE_MAT = "FlyingText3D/Materials/NeonEdge";
        public const string ART2_NEON_MAIN_MAT = "FlyingText3D/Materials/NeonMain";
        public const string ART_MAGMA_MAT = "FlyingText3D/Materials/Magma";
        public const string WORD_ART_MAT = "FlyingText3D/Materials/WordArt";
        public const string TEXTURE_MAT = "FlyingText3D/Materials/Texture";
        public const string BG_MAT = "FlyingText3D/Materials/Background";
        public const string HIGHTLIGHT_MAT = "FlyingText3D/Materials/Highlight";
        public const string CARET_MAT = "FlyingText3D/Materials/Caret";

        public const string TEXTURE_EMOJI = "FlyingText3D/Textures/Emoji";
        public const string CURSOR_DEFAULT = "FlyingText3D/Textures/CursorDefault";
        public const string CURSOR_INPUT_DRAG = "FlyingText3D/Textures/CursorInputDrag";
        public const string CURSOR_FORBID = "FlyingText3D/Textures/CursorForbid";
        public const string CURSOR_INPUT_HORIZONTAL = "FlyingText3D/Textures/CursorInputHorizontal";
        public const string CURSOR_INPUT_VERTICAL = "FlyingText3D/Textures/CursorInputVertical";
    }
}
