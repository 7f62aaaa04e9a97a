using System;
using UnityEngine;

namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// How the glyphs (or their outline) are filled: a plain colour, a gradient or a texture.
    /// expand is the outline width when the filling is an outline's.
    /// </summary>
    public class Filling : ICloneable
    {
        public FillingType fillingType = FillingType.TrueColor;
        public Color32 color = Text3DSetting.FontColor;
        public float expand = 0f;
        public GradientColor gradientColor = new GradientColor();
        public FillingTexture texture = new FillingTexture();

        /// <summary>
        /// The copy gets its own gradient and texture.
        /// </summary>
        public object Clone()
        {
            Filling clone = (Filling)MemberwiseClone();
            clone.gradientColor = gradientColor == null ? null : (GradientColor)gradientColor.Clone();
            clone.texture = texture == null ? null : (FillingTexture)texture.Clone();
            return clone;
        }
    }
}
