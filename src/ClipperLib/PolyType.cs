/*
 * Marks whether an added path is a subject input or a clip input.
 */
namespace PriviZo.FlyingText3D.ClipperLib
{
    public enum PolyType { ptSubject, ptClip };
}
