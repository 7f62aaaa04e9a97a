using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// The textures that text objects share, by path (or formula key), so each image is loaded
    /// once. The text objects are registered here; a refresh drops every texture that none of
    /// them uses any more.
    /// </summary>
    public static class TexturePool
    {
        private static Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();
        private static List<TextObjectInfo> textInfos = new List<TextObjectInfo>();

        public static bool GetTexture(string key, out Texture2D texture)
        {
            return textures.TryGetValue(key, out texture);
        }

        public static void AddTexture(string key, Texture2D texture)
        {
            textures[key] = texture;
        }

        public static void AddTextInfo(TextObjectInfo textInfo)
        {
            if (!textInfos.Contains(textInfo))
            {
                textInfos.Add(textInfo);
            }
        }

        public static void RemoveTextInfo(TextObjectInfo textInfo)
        {
            textInfos.Remove(textInfo);
        }

        /// <summary>
        /// Only references are dropped; the textures are not destroyed.
        /// </summary>
        public static void RefreshTexturePool()
        {
            textInfos.RemoveAll(info => info == null);
            foreach (string key in textures.Keys.ToList())
            {
                if (!textInfos.Any(info => info.texturePool.ContainsKey(key)))
                {
                    textures.Remove(key);
                }
            }
        }
    }
}
