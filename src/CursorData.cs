/*
 * Pairs each CursorType with the texture, hotspot and CursorMode that UnityEngine.Cursor.SetCursor
 * accepts, so one struct describes one cursor look. In the CursorType enum, None has ordinal 0.
 */
using UnityEngine;
namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// 鼠标数据
    /// </summary>
    public struct CursorData
    {
        public CursorType cursorType;
        public Texture2D texture;
        public Vector2 hotspot;
        public CursorMode cursorMode;
    }
    /// <summary>
    /// 鼠标类型
    /// </summary>
    public enum CursorType
    {
        None,
        InputText_H,
        InputText_V,
        InputText_Drag,
        InputText_Forbid
    }
}
