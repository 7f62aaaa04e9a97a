/*
 * Caches generated glyph vertex arrays in a static dictionary keyed by character. Each character
 * has a list of variants that differ by font name, depth, scale factor, edge flag, outline width
 * and word-art glyph type. Add stores a variant only when no matching one exists, and Get looks
 * one up with the same match rule, so callers must pass identical values to hit the cache.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PriviZo.FlyingText3D
{
	internal class VerticePool
	{
		
		static Dictionary<char, List<VerticeInfo>> _verticePool = new Dictionary<char, List<VerticeInfo>>();

		public struct VerticeInfo{
			public Vector3[] vertices;
			public string fontName;
			public float depth;
			public float scaleFactor;
			public bool haveEdge;
			public float outlineWidth;
			public WordArtGlyphType wordArtGlyphType;
			/// <summary>
			/// Depth and scale factor come from separate arguments, while edge, outline width and
			/// glyph type come from info. All floats are compared exactly, so 1.0 and 1.0000001
			/// make different entries.
			/// </summary>
			public bool IsSame(string fontName, float depth,float scaleFactor,SharpFontMeshInfo info)
		    {
		        return this.fontName == fontName && this.depth == depth &&
		               this.scaleFactor==scaleFactor &&
		               this.haveEdge == info.haveEdge && this.outlineWidth == info.outlineWidth &&wordArtGlyphType == info.wordArtGlyphType;
		    }
		    

		}
		

		public static void Add(char c,string fontName, SharpFontMeshInfo info)
		{
		    List<VerticeInfo> verticeInfoList;
			if (!_verticePool.TryGetValue(c, out verticeInfoList))
			{
			    verticeInfoList = new List<VerticeInfo>();
				_verticePool[c] = verticeInfoList;
			}

            bool isCached = false;
            for (int i = 0; i < verticeInfoList.Count; i++)
            {
                if (verticeInfoList[i].IsSame(fontName, info.depth, info.scaleFactor,info))
                {
                    isCached = true;
                    break;
                }
            }
            if (!isCached)
            {
                // Once this character already holds 15 variants, the whole pool is emptied for
                // every character.
                if (verticeInfoList.Count >= 15)
                {
                    _verticePool.Clear();
                }
                VerticeInfo verticeInfo = new VerticeInfo();
                // The array is cloned so later changes to info.vertices leave the cached copy
                // unchanged.
                verticeInfo.vertices = (Vector3[])info.vertices.Clone();
                verticeInfo.fontName = fontName;
                verticeInfo.depth = info.depth;
                verticeInfo.scaleFactor = info.scaleFactor;
                verticeInfo.haveEdge = info.haveEdge;
                verticeInfo.outlineWidth = info.outlineWidth;
                verticeInfo.wordArtGlyphType = info.wordArtGlyphType;
                verticeInfoList.Add(verticeInfo);
            }



        }

        public static bool Get(char c, string fontName,float depth, float scaleFactor, SharpFontMeshInfo info, out VerticeInfo verticeInfo)
        {
            List<VerticeInfo> verticeInfoList;
            if (_verticePool.TryGetValue(c, out verticeInfoList))
            {
                for (int i = 0; i < verticeInfoList.Count; i++)
                {
                    if (verticeInfoList[i].IsSame(fontName, depth, scaleFactor,info))
                    {
                        // The struct copy still shares the cached vertices array, so writing into
                        // that array changes the cache.
                        verticeInfo = verticeInfoList[i];
                        return true;
                    }
                }
            }
            // On a miss the out value is a default struct whose vertices field is null.
            verticeInfo = new VerticeInfo();
            return false;
        }
	}
}
