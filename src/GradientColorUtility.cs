using System.Collections.Generic;
using UnityEngine;

namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// Draws gradient fillings into textures.
    /// </summary>
    public static class GradientColorUtility
    {
        /// <summary>
        /// A Linear gradient runs at the gradient's angle, a Ray gradient spreads from the corner
        /// (or the centre) its direction names; angle turns the whole texture to the reading
        /// direction. Equal gradients drawn during one build share their texture.
        /// </summary>
        public static Texture2D GetGradientColorTexture(GradientColor gradient, float angle, int width, int height)
        {
            Texture2D texture = GradientTexturePool.Get(gradient, angle);
            if (texture != null)
            {
                return texture;
            }
            texture = new Texture2D(width, height);
            float rotate = -angle * Mathf.Deg2Rad;
            float cos = Mathf.Cos(rotate);
            float sin = Mathf.Sin(rotate);
            float lineAngle = gradient.angle * Mathf.Deg2Rad;
            Vector2 lineDir = new Vector2(Mathf.Cos(lineAngle), Mathf.Sin(lineAngle));
            float lineHalf = 0.5f * (Mathf.Abs(lineDir.x) + Mathf.Abs(lineDir.y));
            Vector2 center = RayCenter(gradient.direction);
            // The farthest corner is as far on each axis as the centre is from the nearer side.
            float rayLength = new Vector2(Mathf.Max(center.x, 1 - center.x), Mathf.Max(center.y, 1 - center.y)).magnitude;
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    // The pixel's place in the unturned gradient, from 0 to 1 on each side.
                    float u = (x + 0.5f) / width - 0.5f;
                    float v = (y + 0.5f) / height - 0.5f;
                    Vector2 p = new Vector2(u * cos - v * sin + 0.5f, u * sin + v * cos + 0.5f);
                    float t;
                    if (gradient.graidentType == GradientColorType.Ray)
                    {
                        t = Vector2.Distance(p, center) / rayLength;
                    }
                    else
                    {
                        t = Vector2.Dot(p - new Vector2(0.5f, 0.5f), lineDir) / lineHalf * 0.5f + 0.5f;
                    }
                    texture.SetPixel(x, y, Evaluate(gradient.aperture, t));
                }
            }
            texture.Apply();
            GradientTexturePool.Add(gradient, angle, texture);
            return texture;
        }

        private static Vector2 RayCenter(GradientDirection direction)
        {
            switch (direction)
            {
                case GradientDirection.LowerRight:
                    return new Vector2(1, 0);
                case GradientDirection.LowerLeft:
                    return new Vector2(0, 0);
                case GradientDirection.UpperRight:
                    return new Vector2(1, 1);
                case GradientDirection.UpperLeft:
                    return new Vector2(0, 1);
                default:
                    return new Vector2(0.5f, 0.5f);
            }
        }

        /// <summary>
        /// The colour at t between the stops, which are in order of position; before the first
        /// and after the last stop the colour stays that stop's.
        /// </summary>
        private static Color Evaluate(List<GradientColor.Stop> stops, float t)
        {
            if (stops == null || stops.Count == 0)
            {
                return Color.white;
            }
            if (t <= stops[0].position)
            {
                return stops[0].color;
            }
            for (int i = 1; i < stops.Count; i++)
            {
                if (t <= stops[i].position)
                {
                    float k = Mathf.InverseLerp(stops[i - 1].position, stops[i].position, t);
                    return Color.Lerp(stops[i - 1].color, stops[i].color, k);
                }
            }
            return stops[stops.Count - 1].color;
        }
    }

    /// <summary>
    /// The gradient textures drawn during one build; GenerateText clears it after each build.
    /// </summary>
    public static class GradientTexturePool
    {
        private struct Entry
        {
            public GradientColor gradient;
            public float angle;
            public Texture2D texture;
        }

        private static List<Entry> entries = new List<Entry>();

        public static Texture2D Get(GradientColor gradient, float angle)
        {
            foreach (Entry entry in entries)
            {
                if (entry.angle == angle && Tools.EqualGradientColor(entry.gradient, gradient))
                {
                    return entry.texture;
                }
            }
            return null;
        }

        public static void Add(GradientColor gradient, float angle, Texture2D texture)
        {
            entries.Add(new Entry { gradient = (GradientColor)gradient.Clone(), angle = angle, texture = texture });
        }

        /// <summary>
        /// Only drops the references: the materials of the build still use the textures.
        /// </summary>
        public static void Clear()
        {
            entries.Clear();
        }
    }
}
