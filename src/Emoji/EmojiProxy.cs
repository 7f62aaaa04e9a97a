using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// Where each emoji stands on the emoji atlas (the texture pooled as TEXTURE_EMOJI). The table
    /// ships in the assembly as EmojiTable.txt.
    /// </summary>
    public static class EmojiProxy
    {
        private static Dictionary<string, Rect> table;

        /// <summary>
        /// uv is the emoji's normalised rect on the atlas; false for an emoji the table lacks.
        /// </summary>
        public static bool TryGetEmojiData(string emoji, out Rect uv)
        {
            if (table == null)
            {
                table = LoadTable();
            }
            uv = new Rect();
            return emoji != null && table.TryGetValue(emoji, out uv);
        }

        /// <summary>
        /// The emoji's size in atlas pixels; zero without an atlas.
        /// </summary>
        public static Vector2 ParseEmojiRealSize(Rect uv, Texture2D atlas)
        {
            if (atlas == null)
            {
                return Vector2.zero;
            }
            return new Vector2(uv.width * atlas.width, uv.height * atlas.height);
        }

        private static Dictionary<string, Rect> LoadTable()
        {
            var result = new Dictionary<string, Rect>();
            using (Stream stream = typeof(EmojiProxy).Assembly.GetManifestResourceStream("EmojiTable.txt"))
            using (StreamReader reader = new StreamReader(stream))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    string[] parts = line.Split(' ');
                    if (line.StartsWith("#") || parts.Length != 5)
                    {
                        continue;
                    }
                    float[] v = new float[4];
                    for (int i = 0; i < 4; i++)
                    {
                        v[i] = float.Parse(parts[i + 1], CultureInfo.InvariantCulture);
                    }
                    result[parts[0]] = new Rect(v[0], v[1], v[2], v[3]);
                }
            }
            return result;
        }
    }

    public static class EmojiUtility
    {
        /// <summary>
        /// 碰到Emoji表情, 替换两个字符的处理: when chars[index] and the next char form a surrogate
        /// pair, chars[index] becomes one Emoji char holding the pair and the next is removed.
        /// </summary>
        public static bool CheckEmojiChar(List<ICharInfo> chars, int index)
        {
            if (index < 0 || index + 1 >= chars.Count || !char.IsSurrogatePair(chars[index].charStr, chars[index + 1].charStr))
            {
                return false;
            }
            ICharInfo charInfo = chars[index];
            charInfo.charType = CharType.Emoji;
            charInfo.extendStr = new string(new[] { charInfo.charStr, chars[index + 1].charStr });
            charInfo.charStr = '\0';
            chars.RemoveAt(index + 1);
            return true;
        }
    }
}
