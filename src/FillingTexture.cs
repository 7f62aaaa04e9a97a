using System;
using UnityEngine;

namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// A texture filling: the image file at path, drawn with alpha, stretched over the text or,
    /// when repeat is set, tiled at scale.
    /// </summary>
    [Serializable]
    public class FillingTexture : ICloneable
    {
        public string path = "";
        public float alpha = 1f;
        public bool repeat = false;
        public Vector2 scale = Vector2.one;

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
