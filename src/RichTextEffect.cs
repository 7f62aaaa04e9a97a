/*
 * Applies rich-text styling to the 3D geometry of single glyphs: bold thickening, italic shearing,
 * sub- and superscript shifting, underline and strikethrough bars, text carets and drop shadows.
 * The methods come in two forms. Some take a UnityEngine.Mesh, rebuild its arrays with the added
 * or moved geometry, assign them back, and recalculate bounds and normals. The others work in
 * place on the span of a shared vertex buffer that starts at vertStartIndex and runs for
 * glyphData.verticeCount, or return fresh vertex, triangle and colour arrays through out
 * parameters. Every size is one of the constants below multiplied by the word's line height, its
 * largest extent or the configured font size. The outlined underline path passes a flat rectangle
 * to SetModelHaveWordArtEffectAndOutline, which extrudes it through WordArtEffect and
 * SharpFontMeshInfo and splits the result into body, word-art and outline triangles.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PriviZo.FlyingText3D
{
	/// <summary>
	/// All members are static, and the constants are the only state the class holds across calls.
	/// </summary>
	public class RichTextEffect
	{
		/// <summary>
		/// Shrink factor for sub- and superscript glyphs and for their bold and italic strength; it
		/// also scales the line height a sub/sup strikethrough is centred on, so a 40-unit line
		/// gives a 24.72-unit basis.
		/// </summary>
		public const float subSupScale = 0.618F;
		/// <summary>
		/// Superscript lift as a fraction of word line height: a 40-unit line raises glyphs by 12.
		/// </summary>
		public const float supOffsetPercent = 0.30F;
		/// <summary>
		/// Subscript drop as a fraction of line height; being negative it moves down, or along -x
		/// in vertical layouts, and it also feeds subSupOffsetPercent in the italic code.
		/// </summary>
		public const float subOffsetPercent = -0.25F;
		/// <summary>
		/// Bold push per unit of the largest word extent: a maxWordHeight of 100 moves side-wall
		/// points 0.5 units outward.
		/// </summary>
		public const float boldScale = 0.005F;
		/// <summary>
		/// Italic shear per unit of extent: with a height of 100 the top of a glyph slides 28 units
		/// further than its bottom.
		/// </summary>
		public const float italicScale = 0.28F;
		public const float strikePosPercent = 0.5F;
		/// <summary>
		/// Thickens and/or shears a whole glyph mesh in one pass over a copy of its vertices, then
		/// writes the copy back once. Bold strength comes from maxWordWidth in vertical layouts and
		/// maxWordHeight otherwise. The italic fraction is measured against the font's global
		/// min/max box for this family and size, not against the glyph's own bounds.
		/// </summary>
		public static void BoldAndItalic(Mesh mesh, bool bBold, bool bItalic, TextObjectInfo textInfo, WordInfo wordInfo)
		{
			if (mesh == null)
				return;
			// With neither effect requested nothing would move, so the mesh is left as it is.
			if (!bBold && !bItalic)
				return;
			float effectScale; // 整体缩放
			if (wordInfo.isSup || wordInfo.isSub)
				effectScale = subSupScale;
			else
				effectScale = 1;
			// Example: maxWordHeight 100 in horizontal text gives boldEffect 0.5 and italicEffect
			// 28; for a sub/sup word both are multiplied by 0.618, giving 0.309 and 17.304.
			float boldEffect = FlyingText.IsVertical(textInfo.textDirection) ? textInfo.maxWordWidth * boldScale : textInfo.maxWordHeight * boldScale;
			float italicEffect = FlyingText.IsVertical(textInfo.textDirection) ? textInfo.maxWordWidth * italicScale : textInfo.maxWordHeight * italicScale;
			boldEffect *= effectScale;
			italicEffect *= effectScale;
			// Keyed by vertex position, so every vertex at one point later gets the same push,
			// including cap vertices whose normal is pure z, and the faces stay joined.
			Dictionary<Vector3, Vector3> surfaceNormal = new Dictionary<Vector3, Vector3>();
			float fontMinX = FlyingText.GetFontXMin(wordInfo.fontFamilyName, wordInfo.size);
			float fontMaxX = FlyingText.GetFontXMax(wordInfo.fontFamilyName, wordInfo.size);
			float fontMinY = FlyingText.GetFontYMin(wordInfo.fontFamilyName, wordInfo.size);
			float fontMaxY = FlyingText.GetFontYMax(wordInfo.fontFamilyName, wordInfo.size);
			// 根据字体最大最小的宽度将定点进行水平移动

			Vector3[] vertices = new Vector3[mesh.vertices.Length];
			// Edits go to this copy, which is assigned back at the end, because elements changed
			// on the array returned by mesh.vertices would not reach the mesh.
			mesh.vertices.CopyTo(vertices, 0);
			Vector3[] normal = mesh.normals;
			for (int i = 0; i < vertices.Length; ++i)
			{
				if (bBold)
				{
					// Only side-wall normals with an x or y part count; front and back faces point
					// along z and would add nothing to an in-plane push.
					if (normal[i].x != 0F || normal[i].y != 0F)
					{
						if (!surfaceNormal.ContainsKey(vertices[i]))
							surfaceNormal[vertices[i]] = normal[i];
						else
						{
							surfaceNormal[vertices[i]] = surfaceNormal[vertices[i]] + normal[i];
							// The sum is normalized and stored back, so a point shared by two
							// faces moves as far as a single-face point.
							surfaceNormal[vertices[i]] = surfaceNormal[vertices[i]].normalized;
						}
					}
				}
			}
			Vector3 boldOffset = Vector3.zero;
			float italicOffsetX = 0;
			float italicOffsetY = 0;
			// For a superscript this term is added to each vertex's fraction. For example,
			// wordLineHeight 10 gives 1 - 10*0.25*0.28 = 0.3, so every vertex shifts an extra 0.3
			// of italicEffect.
			float subSupOffsetPercent = 1 + wordInfo.wordLineHeight * subOffsetPercent * italicScale;                     // 如果当前是上下标的话，进行额外拉伸 逻辑来源于 下标字母往中心靠拢的距离*下标字母的长度*下标/上标缩放
			// Second pass: bold runs first, so italic reads the already thickened coordinate.
			for (int i = 0; i < vertices.Length; ++i)
			{
				// 加粗效果
				if (bBold)
				{
					// Positions without a side normal, such as interior cap points, stay where
					// they are.
					if (surfaceNormal.ContainsKey(vertices[i]))
					{
						boldOffset = surfaceNormal[vertices[i]] * boldEffect;
						// Z is cleared so bolding changes only the outline in the text plane,
						// never the depth.
						boldOffset.z = 0;
						vertices[i] += boldOffset;
					}
				}

				// 斜体效果
				if (bItalic)
				{
					switch (textInfo.textDirection)
					{
						case TextDirection.Horizontal:
							// InverseLerp clamps to 0..1. With the font's y range 0..100, a vertex
							// at y 50 gets 0.5 and moves 14 units right when italicEffect is 28;
							// points outside the box get 0 or 1.
							italicOffsetX = Mathf.InverseLerp(fontMinY, fontMaxY, vertices[i].y);
							if (wordInfo.isSup)
							{
								italicOffsetX += subSupOffsetPercent;
							}
							vertices[i].x += italicOffsetX * italicEffect;
							break;
						case TextDirection.Vertical:
						case TextDirection.Accumulation:
							italicOffsetY = Mathf.InverseLerp(fontMinX, fontMaxX, vertices[i].x);
							if (wordInfo.isSup)
							{
								italicOffsetY += subSupOffsetPercent;
							}
							vertices[i].y -= italicOffsetY * italicEffect;
							break;
						case TextDirection.Rotate90:
							italicOffsetY = Mathf.InverseLerp(fontMinX, fontMaxX, vertices[i].x);
							if (wordInfo.isSup)
							{
								italicOffsetY += subSupOffsetPercent;
							}
							vertices[i].y -= italicOffsetY * italicEffect;
							break;
						case TextDirection.Rotate270:
							// Rotate270 reverses both the fraction and the sign, so the vertex at
							// fontMinX moves furthest and toward +y, mirroring the Rotate90 lean.
							italicOffsetY = 1 - Mathf.InverseLerp(fontMinX, fontMaxX, vertices[i].x);
							if (wordInfo.isSup)
							{
								italicOffsetY += subSupOffsetPercent;
							}
							vertices[i].y += italicOffsetY * italicEffect;
							break;
					}
				}
			}
			mesh.vertices = vertices;
		}

		/// <summary>
		/// Array-path bold: pushes one glyph's vertices outward along their in-plane side normals,
		/// only within its span of a buffer shared with other glyphs. The push is 0.005 of
		/// maxWordWidth in vertical layouts and of maxWordHeight otherwise, times 0.618 for sub/sup
		/// words.
		/// </summary>
		public static void Bold(Vector3[] vertices, Vector3[] normals, int vertStartIndex, TextObjectInfo textInfo, WordInfo wordInfo)
		{
			float outlineExpand = wordInfo.wordArtType == WordArtType.None ? 1 : 3; // 描边扩展
			float effectScale; // 整体缩放
			if (wordInfo.isSup || wordInfo.isSub)
				effectScale = subSupScale;
			else
				effectScale = 1;
			// effectScale is applied once, on the next line, as BoldAndItalic does.
			float boldEffect = FlyingText.IsVertical(textInfo.textDirection) ? textInfo.maxWordWidth * boldScale : textInfo.maxWordHeight*boldScale;
			boldEffect *= effectScale;
			Dictionary<Vector3, Vector3> surfaceNormal = new Dictionary<Vector3, Vector3>();
			// Exclusive end of this glyph's span; the glyph's vertices must sit contiguously from
			// vertStartIndex for that count.
			int verticeCount = vertStartIndex + wordInfo.glyphData.verticeCount;
			Vector3 boldOffset = Vector3.zero;
			for (int i = vertStartIndex; i < verticeCount; ++i)
			{
				// Cap vertices, whose normal lies purely along z, contribute no direction.
				if (normals[i].x == 0F && normals[i].y == 0F)
					continue;
				if (!surfaceNormal.ContainsKey(vertices[i]))
					surfaceNormal[vertices[i]] = normals[i];
				else
				{
					// The summed normal is kept as is, so a position shared by two side faces
					// moves by the length of the sum rather than by one unit normal as in
					// BoldAndItalic.
					surfaceNormal[vertices[i]] += normals[i];
				}
			}
			// Lookups are by position, so cap vertices at a side-wall point move along with it.
			for (int i = vertStartIndex; i < verticeCount; ++i)
			{
				// 加粗效果
				if (surfaceNormal.ContainsKey(vertices[i]))
				{
					boldOffset = surfaceNormal[vertices[i]] * boldEffect;
					boldOffset.z = 0;
					vertices[i] += boldOffset;
				}
			}
		}

		/// <summary>
		/// Shears one glyph's span of a shared vertex buffer so it leans like italic text. Strength
		/// comes from the glyph rect height in horizontal text, or from the font's x extent times
		/// scaleFactor in vertical layouts; it is then scaled by 0.28, and by 0.618 for sub/sup.
		/// Each vertex is measured against a range built from the glyph's own bounding box plus one
		/// advance or one line height.
		/// </summary>
		public static void Italic(Vector3[] vertices, int vertStartIndex, TextObjectInfo textInfo, WordInfo wordInfo)
		{
			float effectScale; // 整体缩放
			if (wordInfo.isSup || wordInfo.isSub)
				effectScale = subSupScale;
			else
				effectScale = 1;
			float italicEffect;
			SharpFontInfo fontInfo = FlyingText.GetFont(wordInfo.fontFamilyName, true);
			switch (textInfo.textDirection)
			{
				case TextDirection.Horizontal:
					italicEffect = wordInfo.rectFont.height * italicScale; // 模拟斜体效果用
					break;
				case TextDirection.Vertical:
				case TextDirection.Rotate90:
				case TextDirection.Rotate270:
				case TextDirection.Accumulation:
					fontInfo = FlyingText.GetFont(wordInfo.fontFamilyName, true);
					// Vertical directions shear along y, so the strength follows the font's
					// horizontal extent scaled to this word.
					italicEffect = (fontInfo.fontXMax - fontInfo.fontXMin) * wordInfo.scaleFactor * italicScale; // 模拟斜体效果用
					break;
				default:
					italicEffect = wordInfo.rectFont.height * italicScale; // 模拟斜体效果用
					break;
			}
			italicEffect *= effectScale;

			float minDownWord;
			float maxDownWord;
			float minLineWord;
			float maxLineWord;
			int verticeCount = vertStartIndex + wordInfo.glyphData.verticeCount;

			// Bounding box of this glyph's vertices only; it starts inverted so the first vertex
			// sets all four values.
			float xMin = float.MaxValue;
			float yMin = float.MaxValue;
			float xMax = float.MinValue;
			float yMax = float.MinValue;

			for (int v = vertStartIndex; v < verticeCount; ++v)
			{
				xMin = vertices[v].x < xMin ? vertices[v].x : xMin;
				yMin = vertices[v].y < yMin ? vertices[v].y : yMin;

				xMax = vertices[v].x > xMax ? vertices[v].x : xMax;
				yMax = vertices[v].y > yMax ? vertices[v].y : yMax;
			}

			// 计算实际上标下标偏移占一个字符宽高的比例范围
			switch (textInfo.textDirection)
			{
				// Horizontal: the line range runs from the glyph's lowest point up one full line
				// height. A glyph whose bottom is at y -5, with line height 40, is sheared over y
				// -5..35.
				case TextDirection.Horizontal:
					float width = wordInfo.glyphData.advanceX * wordInfo.scaleFactor;
					float height = FlyingText.GetLineHeight(wordInfo.fontFamilyName, wordInfo.size, 1, false);

					maxDownWord = width + xMin;
					minDownWord = xMin;
					maxLineWord = height + yMin;
					minLineWord = yMin;
					break;
				case TextDirection.Vertical:
					// In vertical text ASCII glyphs lie rotated, so advance and line height swap
					// roles.
					if (FlyingText.IsInAscii(wordInfo.character))
					{
						height = wordInfo.glyphData.advanceX * wordInfo.scaleFactor;
						width = FlyingText.GetLineHeight(wordInfo.fontFamilyName, wordInfo.size, 1, false);
					}
					else
					{
						width = wordInfo.glyphData.advanceX * wordInfo.scaleFactor;
						height = FlyingText.GetLineHeight(wordInfo.fontFamilyName, wordInfo.size, 1, false);
					}

					maxDownWord = width + xMin;
					minDownWord = xMin;
					maxLineWord = height + yMin;
					minLineWord = yMin;
					break;
				case TextDirection.Rotate90:
					height = wordInfo.glyphData.advanceX * wordInfo.scaleFactor;
					width = FlyingText.GetLineHeight(wordInfo.fontFamilyName, wordInfo.size, 1, false);

					maxDownWord = width + xMin;
					minDownWord = xMin;
					maxLineWord = height + yMin;
					minLineWord = yMin;
					break;
				case TextDirection.Rotate270:
					height = wordInfo.glyphData.advanceX * wordInfo.scaleFactor;
					width = FlyingText.GetLineHeight(wordInfo.fontFamilyName, wordInfo.size, 1, false);

					// Rotate270 anchors the range at the glyph's right edge and reaches back one
					// width, matching the reversed fraction used in the vertex loop.
					maxDownWord = xMax;
					minDownWord = xMax - width;
					maxLineWord = height + yMin;
					minLineWord = yMin;
					break;
				case TextDirection.Accumulation:
					height = wordInfo.glyphData.advanceX * wordInfo.scaleFactor;
					width = FlyingText.GetLineHeight(wordInfo.fontFamilyName, wordInfo.size, 1, false);

					maxDownWord = width + xMin;
					minDownWord = xMin;
					maxLineWord = height + yMin;
					minLineWord = yMin;
					break;
				// This branch keeps all four ranges definitely assigned. The vertex loop has no
				// case for other directions, so their vertices are not moved.
				default:
					height = FlyingText.GetLineHeight(wordInfo.fontFamilyName, wordInfo.size, 1, false);
					width = wordInfo.glyphData.advanceX * wordInfo.scaleFactor;

					maxDownWord = width + xMin;
					minDownWord = xMin;
					maxLineWord = height + yMin;
					minLineWord = yMin;
					break;
			}

			// 模拟斜体
			float italicOffsetX = 0;
			float italicOffsetY = 0;
			float subSupOffsetPercent = 1 + wordInfo.wordLineHeight * subOffsetPercent * italicScale;			                   // 如果当前是上下标的话，进行额外拉伸 逻辑来源于 下标字母往中心靠拢的距离*下标字母的长度*下标/上标缩放
			for (int v = vertStartIndex; v < verticeCount; ++v)                          // 逐顶点偏移
			{
				// Each direction reads only its matching range: horizontal uses the line range
				// against y, the rest use the down range against x.
				switch (textInfo.textDirection)
				{
					case TextDirection.Horizontal:
						italicOffsetX = Mathf.InverseLerp(minLineWord, maxLineWord, vertices[v].y);		// 偏移值为当前y的大小在这个文字的宽范围内 最小0 到 最大1
						if (wordInfo.isSup)
						{
							italicOffsetX += subSupOffsetPercent;
						}
						vertices[v].x += italicOffsetX * italicEffect;
						break;
					case TextDirection.Vertical:
					case TextDirection.Accumulation:
						italicOffsetY = Mathf.InverseLerp(minDownWord, maxDownWord, vertices[v].x);		// 偏移值为当前x的大小在这个文字的宽范围内 最小0 到 最大1
						if (wordInfo.isSup)
						{
							italicOffsetY += subSupOffsetPercent;
						}
						vertices[v].y -= italicOffsetY * italicEffect;
						break;
					case TextDirection.Rotate90:
						italicOffsetY = Mathf.InverseLerp(minDownWord, maxDownWord, vertices[v].x);
						if (wordInfo.isSup)
						{
							italicOffsetY += subSupOffsetPercent;
						}
						vertices[v].y -= italicOffsetY * italicEffect;
						break;
					case TextDirection.Rotate270:
						// Mirror of Rotate90: vertices at the low end of the range move furthest,
						// toward +y.
						italicOffsetY = 1 - Mathf.InverseLerp(minDownWord, maxDownWord, vertices[v].x);
						if (wordInfo.isSup)
						{
							italicOffsetY += subSupOffsetPercent;
						}
						vertices[v].y += italicOffsetY * italicEffect;
						break;
				}
			}
		}
		/// <summary>
		/// 创建下划线或删除线
		/// </summary>
		/// <param name="isUnderline">是否是下划线</param>
		public static void UnderStrikeLine(FlyingText.UnderStrikelineWordInfo wordInfo, bool isUnderline, Color32 lineColor, TextDirection textDirection, ZAnchor zAnchor)
		{
			// The front anchor is the larger z here, so a positive depthOffset grows the bar outward
			// on both sides: front + offset and back - offset push it 5% of depth beyond each face.
			float depthOffset = wordInfo.depth * 0.05F; // 线凸出文字0.05
			float backZAnchor = -wordInfo.depth * 0.5F;
			float frontZAnchor = wordInfo.depth * 0.5F;

			// Sub/sup placement is computed before the bar is built; supOffsetY is added to the
			// bar's position along its thickness axis.
			float supOffsetY = 0;
			float lineHeight = wordInfo.wordInfo.wordLineHeight;
			float underlineWidthPercent = 0.06F;	// 下划线的宽度，使用基本字符高度来*0.06得到下划线的高度
			// Thickness comes from the unscaled line height before any sub/sup scaling below, so a
			// bar on a small glyph is as thick as on a normal one: a line height of 50 gives 3.
			float underlineHeight = lineHeight * underlineWidthPercent;

			bool isVertical = FlyingText.IsVertical(textDirection);

			// Subscripts move both the underline and the strikethrough down a quarter line (-12.5
			// for 50), corrected by rectFont.yMin in vertical layouts; only the strikethrough is
			// re-centred on the scaled glyph height.
			if (wordInfo.wordInfo.isSub)
			{
				supOffsetY = wordInfo.wordInfo.wordLineHeight * subOffsetPercent; // 上下标时将底线线的位置进行偏移
				if (isVertical)
				{
					supOffsetY -= wordInfo.wordInfo.rectFont.yMin;
				}

				if (!isUnderline)
				{
					lineHeight *= subSupScale;
				}
			}
			else if (wordInfo.wordInfo.isSup)
			{
				// For superscripts only the strikethrough is raised, by 0.30 of line height; the
				// underline keeps its normal position.
				if (!isUnderline)
				{
					supOffsetY = wordInfo.wordInfo.wordLineHeight * supOffsetPercent;
					if (isVertical)
					{
						supOffsetY -= wordInfo.wordInfo.rectFont.yMin;
					}
					lineHeight *= subSupScale;
				}
			}

			Vector3[] lineVertices = null;

			if (isVertical)
			{
				// In vertical layouts the bar runs along y from x over the word height, with its
				// thickness along x.
				float x = wordInfo.minY; // 下划线的横坐标起始点
				switch (textDirection)
				{
					case TextDirection.Horizontal:
						break;
					case TextDirection.Vertical:
						if (FlyingText.IsInAscii(wordInfo.wordInfo.character))
						{
							x = 0;
						}
						break;
					case TextDirection.Rotate90:
						x = 0;
						break;
					case TextDirection.Rotate270:
						x = 0;
						break;
					case TextDirection.Accumulation:
						break;
				}

				// An underline spans x -underlineHeight..0. A strikethrough starts at 0.47 of
				// lineHeight so the 0.06-thick bar is centred at half the line: for 50 it spans
				// 23.5..26.5.
				float offsetY = isUnderline ? -underlineHeight : lineHeight * (0.5F - underlineWidthPercent * 0.5F);
				offsetY += supOffsetY;

				float width = wordInfo.height;
				lineVertices = new Vector3[]{
						new Vector3(offsetY, x, frontZAnchor + depthOffset),
						new Vector3(offsetY + underlineHeight, x, frontZAnchor + depthOffset),
						new Vector3(offsetY + underlineHeight, x, backZAnchor - depthOffset),
						new Vector3(offsetY, x, backZAnchor - depthOffset),
						new Vector3(offsetY, x + width, frontZAnchor + depthOffset),
						new Vector3(offsetY + underlineHeight, x + width, frontZAnchor + depthOffset),
						new Vector3(offsetY + underlineHeight, x + width, backZAnchor - depthOffset),
						new Vector3(offsetY, x + width, backZAnchor - depthOffset)
					};
			}
			else
			{
				float x = 0;  // 下划线的横坐标起始点
				float lastY = wordInfo.wordInfo.rectFont.yMin;
				// A horizontal underline's top sits two thicknesses below zero (-6 to -9 for
				// thickness 3). A strikethrough's top is 0.53 line height above rectFont.yMin,
				// centring it at half the line: for 50 and yMin -10 it spans y 13.5..16.5.
				float offsetY = isUnderline ? -underlineHeight * 2F : (lineHeight * (0.5F + underlineWidthPercent * 0.5F) + lastY);
				offsetY += supOffsetY;

				float width = wordInfo.width;
				// Corners 0-3 form the top edge, front then back; corners 4-7 are the same four
				// one thickness lower. The triangle table below depends on this order.
				lineVertices = new Vector3[]{
						new Vector3(x, offsetY, frontZAnchor + depthOffset),
						new Vector3(width, offsetY, frontZAnchor + depthOffset),
						new Vector3(width, offsetY, backZAnchor - depthOffset),
						new Vector3(x, offsetY, backZAnchor - depthOffset),
						new Vector3(x, offsetY - underlineHeight, frontZAnchor + depthOffset),
						new Vector3(width, offsetY - underlineHeight, frontZAnchor + depthOffset),
						new Vector3(width, offsetY - underlineHeight, backZAnchor - depthOffset),
						new Vector3(x, offsetY - underlineHeight, backZAnchor - depthOffset)
					};
			}

			// Each of the six faces is listed twice, the second time with reversed winding, so the
			// bar renders from either side: 72 indices over 8 local corners.
			int[] underlineTriangles =
			{
					0, 1, 2, 0, 2, 3, // front
					1, 2, 6, 1, 6, 5, // right
					4, 5, 6, 4, 6, 7, // back
					0, 3, 4, 3, 4, 7, // left
					2, 3, 6, 3, 6, 7, // top
					0, 1, 4, 1, 4, 5, // bottom
					
					0, 2, 1, 0, 3, 2, // front
					1, 6, 2, 1, 5, 6, // right
					4, 6, 5, 4, 7, 6, // back                
					0, 4, 3, 3, 7, 4, // left
					2, 6, 3, 3, 7, 6, // top
					0, 4, 1, 1, 5, 4, // bottom
				};

			// 将线的三角面和数据加入包含模型三角面的序列中
			Mesh meshBody = wordInfo.mesh;
			// New arrays are sized for the old content plus the bar. The old data is copied first
			// so existing indices still address the same vertices.
			Vector3[] vertices = new Vector3[meshBody.vertices.Length + lineVertices.Length];
			int[] triangles = new int[meshBody.triangles.Length + underlineTriangles.Length];
			Color32[] colors = new Color32[meshBody.vertices.Length + lineVertices.Length];
			Vector2[] uv0 = new Vector2[meshBody.uv.Length + lineVertices.Length];

			meshBody.vertices.CopyTo(vertices, 0);
			lineVertices.CopyTo(vertices, meshBody.vertices.Length);

			meshBody.colors32.CopyTo(colors, 0);
			int len = meshBody.vertices.Length + lineVertices.Length;
			for (int i = meshBody.vertices.Length; i < len; ++i)
				colors[i] = lineColor;

			meshBody.triangles.CopyTo(triangles, 0);
			len = meshBody.triangles.Length + underlineTriangles.Length;
			// Bar indices are local 0..7 and are shifted by the old vertex count to reach the
			// appended corners.
			for (int i = meshBody.triangles.Length, j = 0; i < len; ++i, ++j)
				triangles[i] = underlineTriangles[j] + meshBody.vertices.Length;

			// Bar UVs are a planar projection of x and y.
			Vector2[] uvs = new Vector2[lineVertices.Length];
			for (int i = 0; i < lineVertices.Length; ++i)
			{
				uvs[i].x = lineVertices[i].x;
				uvs[i].y = lineVertices[i].y;
			}

			meshBody.uv.CopyTo(uv0, 0);
			uvs.CopyTo(uv0, meshBody.uv.Length);

			// Vertices are assigned before triangles so the new indices are already in range when
			// Unity validates them.
			meshBody.vertices = vertices;
			meshBody.triangles = triangles;
			meshBody.colors32 = colors;
			meshBody.uv = uv0;
			// Bounds and normals are recomputed for the whole mesh, the original glyph included.
			meshBody.RecalculateBounds();
			meshBody.RecalculateNormals();
		}

		/// <summary>
		/// 入口
		/// </summary>
		public static void UnderStrikeLine(FlyingText.UnderStrikelineWordInfo wordInfo, bool isUnderline, bool underlineIsSup, Color32 lineColor,
			TextDirection textDirection,
			ZAnchor zAnchor,
			out Vector3[] vertices,
			out int[] triangles,
			out int[] edgeTriangles,
			out int[] wordArtTriangles,
			out Color32[] colors)
		{
			// Builds an underline or strikethrough as a flat rectangle at z 0 and hands it to
			// SetModelHaveWordArtEffectAndOutline, which gives it the word's depth, word art and
			// outline and fills the out arrays. Unlike the Mesh overload it adds meshOffset and
			// padding and honours underlineIsSup.
			float supOffsetY = 0;
			float lineHeight = wordInfo.wordInfo.wordLineHeight;
			float underlineWidthPercent = 0.06F;    // 下划线的宽度，使用基本字符高度来*0.06得到下划线的高度
			float underlineHeight = lineHeight * underlineWidthPercent;

			bool isVertical = FlyingText.IsVertical(textDirection);

			if (wordInfo.wordInfo.isSub)
			{
				supOffsetY = wordInfo.wordInfo.wordLineHeight * subOffsetPercent; // 上下标时将底线线的位置进行偏移
				if (isVertical)
				{
					supOffsetY -= wordInfo.wordInfo.rectFont.yMin;
				}

				if (!isUnderline)
				{
					lineHeight *= subSupScale;
				}
			}
			else if (wordInfo.wordInfo.isSup)
			{
				// A superscript's underline keeps its normal position unless underlineIsSup is
				// set. In that case it rises by the word's own richInfo.supOffsetPercent rather
				// than the fixed constant.
				if (isUnderline)
				{
					if (underlineIsSup)	//  如果下划线强制为上标
					{
						supOffsetY = wordInfo.wordInfo.wordLineHeight * wordInfo.wordInfo.charInfo.richInfo.supOffsetPercent;
						if (isVertical)
						{
							supOffsetY -= wordInfo.wordInfo.rectFont.yMin;
						}
						lineHeight *= subSupScale;
					}
				}
				else
				{
					supOffsetY = wordInfo.wordInfo.wordLineHeight * supOffsetPercent;
					if (isVertical)
					{
						supOffsetY -= wordInfo.wordInfo.rectFont.yMin;
					}
					lineHeight *= subSupScale;
				}
			}

			if (FlyingText.IsVertical(textDirection))
			{
				// Vertical layouts: thickness runs along x from offsetY, and length runs along y,
				// ending at x plus width.
				float x = wordInfo.minY; // 下划线的横坐标起始点
				float width = wordInfo.width; // 下划线要画到最底部
				float offsetY = isUnderline ? -underlineHeight : lineHeight * (0.5F - underlineWidthPercent * 0.5F);
				offsetY += supOffsetY;

				switch (textDirection)
				{
					case TextDirection.Horizontal:
						break;
					case TextDirection.Vertical:
						if (FlyingText.IsInAscii(wordInfo.wordInfo.character))
						{
							x = 0;
							width = wordInfo.width;
						}
						break;
					case TextDirection.Rotate90:
						x = 0;
						width = wordInfo.width;
						if (isUnderline)
						{
							// A Rotate90 underline moves two thicknesses toward +x, from -uh..0 to
							// uh..2uh.
							offsetY += underlineHeight * 2;
						}
						break;
					case TextDirection.Rotate270:
						x = 0;
						width = wordInfo.width;
						if (isUnderline)
						{
							// Rotate270 moves the underline to the far side of the line and
							// mirrors the strike within it. With line height 50, thickness 3 and
							// offset 23.5 the strike lands at 50 - 23.5 - 3 = 23.5, so a centred
							// strike stays centred; the underline goes to 44..47.
							offsetY += wordInfo.wordInfo.wordLineHeight - underlineHeight;
						}
						else
						{
							offsetY = wordInfo.wordInfo.wordLineHeight - offsetY - underlineHeight;
						}
						break;
					case TextDirection.Accumulation:
						if (isUnderline)
						{
							offsetY += underlineHeight;
						}
						else
						{
							// Accumulation strikethrough: underlineHeight is reused as the bar's
							// extent along x, covering glyph xMin..xMax widened by
							// offsetFixAccumulate on each side. x is recomputed from the word
							// height so the bar sits half way along y.
							float characterToCenterOffsetX = (wordInfo.maxLineWordInfo.rectFont.height * FlyingText.AccumulationScale - wordInfo.wordInfo.glyphData.width * wordInfo.wordInfo.scaleFactor) * 0.5f;  // 顶点从权利到中心点的偏移量 
							float offsetFixAccumulate = wordInfo.wordInfo.size * 0.12f;								// 修正值

							offsetY = wordInfo.wordInfo.glyphData.xMin * wordInfo.wordInfo.scaleFactor + characterToCenterOffsetX
								- offsetFixAccumulate;          // 下划线在横方向的偏移
							underlineHeight = (wordInfo.wordInfo.glyphData.xMax - wordInfo.wordInfo.glyphData.xMin) * wordInfo.wordInfo.size
								+ offsetFixAccumulate * 2;                             // 下划线的长度/高度

							float lastY = wordInfo.wordInfo.rectFont.yMin;
							x = wordInfo.height / FlyingText.AccumulationScale * (0.5F + underlineWidthPercent * 0.5F) + lastY + supOffsetY;
						}

						break;
				}
				// x becomes the far end of the bar, and zAnchorOffset reaches back the width plus
				// padding. With minY 0, width 40 and padding 2 the bar spans y -2..40.
				x += width;
				float zAnchorOffset = -width - wordInfo.wordInfo.padding;
				// 如果是删除线强制为向下伸长
				if (!isUnderline && textDirection == TextDirection.Accumulation)
				{
					// An Accumulation strikethrough keeps a fixed thin extent along y of one
					// thickness, ending at the computed x.
					zAnchorOffset = - lineHeight * underlineWidthPercent;
					x -= width;
				}

				// meshOffset.x is added along x in vertical layouts; the horizontal branch adds
				// meshOffset.y along y instead.
				offsetY += wordInfo.wordInfo.meshOffset.x;
				
				// array
				vertices = new Vector3[]{
					new Vector3(offsetY + underlineHeight, x + zAnchorOffset, 0F), // 一号
					new Vector3(offsetY, x + zAnchorOffset, 0F), // 二号
					new Vector3(offsetY, x, 0),									// 三号 
					new Vector3(offsetY + underlineHeight, x, 0),				// 四号
					new Vector3(offsetY + underlineHeight, x + zAnchorOffset, 0F), // 一号
					new Vector3(offsetY + underlineHeight, x + zAnchorOffset, 0F) // 一号

				};
			}
			else
			{
				float lastX = 0;
				float lastY = wordInfo.wordInfo.rectFont.yMin;
				// Same vertical placement as in the Mesh overload, before meshOffset.y is added.
				float offsetY = isUnderline ? -underlineHeight * 2F : (lineHeight * (0.5F + underlineWidthPercent * 0.5F) + lastY);
				offsetY += supOffsetY;
				// The horizontal bar runs from x 0 to the word width plus padding.
				float zAnchorOffset = wordInfo.width + wordInfo.wordInfo.padding;
				offsetY += wordInfo.wordInfo.meshOffset.y;
				// array
				vertices = new Vector3[]{
					new Vector3(zAnchorOffset,offsetY - underlineHeight,0F), // 一号
					new Vector3(lastX,offsetY - underlineHeight,0F), // 二号
					new Vector3(lastX, offsetY, 0),									// 三号 
					new Vector3(zAnchorOffset, offsetY, 0),				// 四号
					new Vector3(zAnchorOffset,offsetY - underlineHeight,0F), // 一号
					new Vector3(zAnchorOffset,offsetY - underlineHeight,0F) // 一号
				};
			}
			// Vertices 4 and 5 repeat corner 0, so triangles 3,1,2 and 1,3,5 together cover the
			// rectangle formed by corners 0-3.
			triangles = new int[]{
				3,1,2,1,3,5
			};
			SetModelHaveWordArtEffectAndOutline(wordInfo.wordInfo, lineColor, ref vertices,
				ref triangles, out edgeTriangles, out wordArtTriangles, out colors);
		}

		/// <summary>
		/// Copies indices [startIndex, endIndex) of the word mesh's triangle list. Equal bounds
		/// give an empty array; an end below the start gives a negative length, which throws.
		/// </summary>
		private static int[] ReadTriangles(WordMesh wordMesh, int startIndex, int endIndex)
		{
			int[] triangles = new int[endIndex - startIndex];
			for (int i = startIndex, j = 0; i < endIndex; ++i, ++j)
			{
				triangles[j] = wordMesh.triangles[i];
			}
			return triangles;
		}
		/// <summary>
		/// Appends an eight-corner caret box to the word's Mesh in the same way as the Mesh
		/// overload of UnderStrikeLine. depthOffset is negative: for Front or Middle the box spans
		/// z -0.05·depth to 1.05·depth, and for Back it spans 0.05·depth to 0.95·depth.
		/// </summary>
		public static void Caret(FlyingText.UnderStrikelineWordInfo wordInfo, Color32 lineColor, bool verticalLayout, ZAnchor zAnchor)
		{
			float depthOffset = -wordInfo.depth * 0.05F; // 线凸出文字0.05

			float backZAnchor = 0F;
			float frontZAnchor = 0F;
			// ZAnchor values not listed leave both anchors at 0.
			switch (zAnchor)
			{
				case ZAnchor.Front:
					backZAnchor = wordInfo.depth;
					break;
				case ZAnchor.Middle:
					backZAnchor = wordInfo.depth;
					break;
				case ZAnchor.Back:
					frontZAnchor = wordInfo.depth;
					break;
			}

			Vector3[] lineVertices = null;

			// Vertical layout: a horizontal bar from the font's xMin to the word height, centred
			// on y 0.
			if (verticalLayout)
			{
				float caretThickness = 1F * Text3DSetting.FontSize / 18F;
				float x = FlyingText.GetFontXMin(wordInfo.wordInfo.fontFamilyName, wordInfo.wordInfo.size);
				float width = wordInfo.wordInfo.height;
				float height = caretThickness * 0.5f;
				lineVertices = new Vector3[]{
						new Vector3(x, height,frontZAnchor + depthOffset),
						new Vector3(width,height,frontZAnchor + depthOffset),
						new Vector3(width,height,backZAnchor - depthOffset),
						new Vector3(x, height,backZAnchor - depthOffset),
						new Vector3(x, height - caretThickness,frontZAnchor + depthOffset),
						new Vector3(width,height - caretThickness,frontZAnchor + depthOffset),
						new Vector3(width,height - caretThickness,backZAnchor - depthOffset),
						new Vector3(x, height - caretThickness,backZAnchor - depthOffset)
					};
			}
			else
			{
				// Horizontal layout: an upright bar centred on x 0, rising from rectFont.yMin by
				// the word height; at font size 36 it is 2 units thick.
				float caretThickness = 1F * Text3DSetting.FontSize / 18F;
				float height = wordInfo.wordInfo.height;
				float width = -caretThickness * 0.5f;
				float lastY = wordInfo.wordInfo.rectFont.yMin;
				lineVertices = new Vector3[]{
						new Vector3(width, lastY, frontZAnchor + depthOffset ),
						new Vector3(width + caretThickness,lastY, frontZAnchor + depthOffset),
						new Vector3(width + caretThickness,lastY, backZAnchor - depthOffset),
						new Vector3(width, lastY, backZAnchor - depthOffset),
						new Vector3(width, lastY + height, frontZAnchor + depthOffset),
						new Vector3(width + caretThickness,lastY +height, frontZAnchor + depthOffset),
						new Vector3(width + caretThickness,lastY +height, backZAnchor - depthOffset),
						new Vector3(width, lastY + height , backZAnchor - depthOffset)				
				};
			}
			// The same double-wound 12-face table as the bar box, so the caret shows from both
			// sides.
			int[] lineTriangles =
			{
					0, 1, 2, 0, 2, 3, // front
					1, 2, 6, 1, 6, 5, // right
					4, 5, 6, 4, 6, 7, // back
					0, 3, 4, 3, 4, 7, // left
					2, 3, 6, 3, 6, 7, // top
					0, 1, 4, 1, 4, 5, // bottom
					
					0, 2, 1, 0, 3, 2, // front
					1, 6, 2, 1, 5, 6, // right
					4, 6, 5, 4, 7, 6, // back                
					0, 4, 3, 3, 7, 4, // left
					2, 6, 3, 3, 7, 6, // top
					0, 4, 1, 1, 5, 4, // bottom
				};

			// The merge below follows the Mesh overload of UnderStrikeLine: copy, append, offset
			// indices by the old vertex count, add planar UVs, then recompute bounds and normals.
			Mesh meshBody = wordInfo.mesh;

			Vector3[] vertices = new Vector3[meshBody.vertices.Length + lineVertices.Length];
			int[] triangles = new int[meshBody.triangles.Length + lineTriangles.Length];
			Color32[] colors = new Color32[meshBody.vertices.Length + lineVertices.Length];
			Vector2[] uv0 = new Vector2[meshBody.uv.Length + lineVertices.Length];

			meshBody.vertices.CopyTo(vertices, 0);
			lineVertices.CopyTo(vertices, meshBody.vertices.Length);
			meshBody.colors32.CopyTo(colors, 0);
			int len = meshBody.vertices.Length + lineVertices.Length;
			for (int i = meshBody.vertices.Length; i < len; ++i)
				colors[i] = lineColor;

			meshBody.triangles.CopyTo(triangles, 0);
			len = meshBody.triangles.Length + lineTriangles.Length;
			for (int i = meshBody.triangles.Length, j = 0; i < len; ++i, ++j)
				triangles[i] = lineTriangles[j] + meshBody.vertices.Length;

			Vector2[] uvs = new Vector2[lineVertices.Length];
			for (int i = 0; i < lineVertices.Length; ++i)
			{
				uvs[i].x = lineVertices[i].x;
				uvs[i].y = lineVertices[i].y;
			}
			meshBody.uv.CopyTo(uv0, 0);
			uvs.CopyTo(uv0, meshBody.uv.Length);

			meshBody.vertices = vertices;
			meshBody.triangles = triangles;
			meshBody.colors32 = colors;
			meshBody.uv = uv0;
			meshBody.RecalculateBounds();
			meshBody.RecalculateNormals();
		}

		/// <summary>
		/// Returns a standalone caret box instead of editing a mesh. A null wordInfo yields empty
		/// arrays and a warning, so the outputs are always non-null.
		/// </summary>
		public static void Caret(WordInfo wordInfo, Color32 lineColor, bool verticalLayout, ZAnchor zAnchor,
			out Vector3[] vertices, out int[] triangles, out Color32[] colors)
		{
			if (wordInfo == null)
			{
				vertices = new Vector3[0];
				triangles = new int[0];
				colors = new Color32[0];
				Log.LogWarning("Can't create caret, because word info is null");
				return;
			}
			// Caret depth is at least 0.01, so the box never collapses to zero thickness in z.
			float depthOffset = Text3DSetting.Depth < 0.01F ? 0.01F : Text3DSetting.Depth;
			float backZAnchor = -depthOffset;
			float frontZAnchor = 0F;
			float verticalZAnchor = -wordInfo.depth * 0.5F + depthOffset * 0.5F;

			// With caret depth 1 and word depth 4, Front puts the z faces at -1.5-1 = -2.5 and 1+1
			// = 2, Middle at -2.5 and -2+1 = -1, and Back at 1-1 = 0 and 0+1 = 1.
			switch (zAnchor)
			{
				case ZAnchor.Front:
					frontZAnchor = depthOffset;
					break;
				case ZAnchor.Middle:
					frontZAnchor = -wordInfo.depth * 0.5F;
					break;
				case ZAnchor.Back:
					verticalZAnchor = depthOffset;
					break;
			}

			if (verticalLayout)
			{
				// Thickness is FontSize/18, so 2 units at size 36.
				float caretThickness = 1F * Text3DSetting.FontSize / 18F;
				float x = 0;
				// Vertical layout: the bar runs from x 0 across wordLineHeight, centred on y 0.
				float width = wordInfo.wordLineHeight;
				float height = caretThickness * 0.5f;
				vertices = new Vector3[]{
						new Vector3(x, height,verticalZAnchor + backZAnchor),
						new Vector3(width,height,verticalZAnchor + backZAnchor),
						new Vector3(width,height,frontZAnchor - backZAnchor),
						new Vector3(x, height,frontZAnchor - backZAnchor),
						new Vector3(x, height - caretThickness,verticalZAnchor + backZAnchor),
						new Vector3(width,height - caretThickness,verticalZAnchor + backZAnchor),
						new Vector3(width,height - caretThickness,frontZAnchor - backZAnchor),
						new Vector3(x, height - caretThickness,frontZAnchor - backZAnchor)
					};
			}
			else
			{
				float caretThickness = 1F * Text3DSetting.FontSize / 18F;
				// Horizontal layout: an upright bar centred on x 0, rising from rectFont.yMin by
				// wordLineHeight.
				float height = wordInfo.wordLineHeight;
				float width = -caretThickness * 0.5f;
				float lastY = wordInfo.rectFont.yMin;
				vertices = new Vector3[]{
						new Vector3(width, lastY, verticalZAnchor + backZAnchor ),
						new Vector3(width + caretThickness,lastY, verticalZAnchor + backZAnchor),
						new Vector3(width + caretThickness,lastY, frontZAnchor - backZAnchor),
						new Vector3(width, lastY, frontZAnchor - backZAnchor),
						new Vector3(width, lastY + height, verticalZAnchor + backZAnchor),
						new Vector3(width + caretThickness,lastY +height, verticalZAnchor + backZAnchor),
						new Vector3(width + caretThickness,lastY +height, frontZAnchor - backZAnchor),
						new Vector3(width, lastY + height , frontZAnchor - backZAnchor)				
				};
			}
			int[] lineTriangles =
			{
				0, 1, 2, 0, 2, 3, // front
				1, 2, 6, 1, 6, 5, // right
				4, 5, 6, 4, 6, 7, // back
				0, 3, 4, 3, 4, 7, // left
				2, 3, 6, 3, 6, 7, // top
				0, 1, 4, 1, 4, 5, // bottom
				
				0, 2, 1, 0, 3, 2, // front
				1, 6, 2, 1, 5, 6, // right
				4, 6, 5, 4, 7, 6, // back                
				0, 4, 3, 3, 7, 4, // left
				2, 6, 3, 3, 7, 6, // top
				0, 4, 1, 1, 5, 4, // bottom
			};

			// Indices are local 0..7; a caller merging the caret into a larger buffer has to
			// offset them.
			triangles = lineTriangles;
			// Every caret vertex takes lineColor.
			colors = new Color32[vertices.Length];
			for (int i = 0; i < vertices.Length; ++i)
			{
				colors[i] = lineColor;
			}
		}

		/// <summary>
		/// 制作阴影
		/// </summary>
		public static void Shadow(FlyingText.UnderStrikelineWordInfo wordInfo)
		{
			// Doubles the mesh: the original stays as the first half and a shifted, translucent
			// black copy is appended as the second half. The copy is offset 5.5% of the word width
			// right and down, for example (5.5, -5.5) for width 100.
			Mesh meshbody = wordInfo.mesh;
			// Alpha 144 of 255, about 56% opaque.
			Color32 shadowColor = new Color32(0, 0, 0, 144);
			// In the copy, vertices at z 0 move by backZAnchor + depth = +0.1·depth and all others
			// by -0.9+0.8 = -0.1·depth; with depth 10 that is +1 and -1.
			float backZAnchor = -wordInfo.depth * 0.9F;
			float frontZAnchor = wordInfo.depth * 0.8F;
			float depthOffsetX = wordInfo.width * 0.055f;
			float depthOffsetY = -wordInfo.width * 0.055f;
			Vector3[] vertices = new Vector3[meshbody.vertices.Length * 2];
			int[] triangles = new int[meshbody.triangles.Length * 2];
			Color32[] colors = new Color32[meshbody.vertices.Length * 2];
			meshbody.vertices.CopyTo(vertices, 0);
			for (int i = 0; i < meshbody.vertices.Length; ++i)
			{
				if (meshbody.vertices[i].z == 0F)
				{
					vertices[meshbody.vertices.Length + i] = meshbody.vertices[i] + new Vector3(depthOffsetX, depthOffsetY, backZAnchor + wordInfo.depth);
				}
				else
				{
					vertices[meshbody.vertices.Length + i] = meshbody.vertices[i] + new Vector3(depthOffsetX, depthOffsetY, backZAnchor + frontZAnchor);
				}
			}
			meshbody.triangles.CopyTo(triangles, 0);
			for (int i = 0; i < meshbody.triangles.Length; ++i)
			{
				// Copy indices are shifted by the original vertex count so they address the
				// appended half.
				triangles[meshbody.triangles.Length + i] = meshbody.triangles[i] + meshbody.vertices.Length;
			}
			meshbody.colors32.CopyTo(colors, 0);
			for (int i = 0; i < meshbody.vertexCount; ++i)
			{
				colors[meshbody.vertexCount + i] = shadowColor;
			}
			meshbody.vertices = vertices;
			meshbody.triangles = triangles;
			meshbody.colors32 = colors;
			// Bounds and normals are recomputed over both halves.
			meshbody.RecalculateBounds();
			meshbody.RecalculateNormals();
		}

		/// <summary>
		/// 制作阴影
		/// </summary>
		public static void Shadow(WordInfo wordInfo, Vector3[] vertices, out int[] triangles, out Color32[] colors)
		{
			// Shifts the given vertices in place to form a shadow: every vertex moves 5.5% of the
			// word width right and down and by ShadowZOffset in z. Triangles are copied from
			// glyphData.triangles, so the vertices must follow that glyph's indexing.
			Color32 shadowColor = new Color32(0, 0, 0, 144);  // 阴影色
			float backZAnchor = Text3DSetting.ShadowZOffset;			   // 有色阴影效果
			float depthOffsetX = wordInfo.width * 0.055f;
			float depthOffsetY = -wordInfo.width * 0.055f;
			triangles = new int[wordInfo.glyphData.triangles.Length];
			wordInfo.glyphData.triangles.CopyTo(triangles, 0);
			colors = new Color32[vertices.Length];
			for (int i = 0; i < vertices.Length; ++i)
			{
				if (vertices[i].z == 0F)
				{
					vertices[i] += new Vector3(depthOffsetX, depthOffsetY, backZAnchor);
				}
				else
				{
					vertices[i] += new Vector3(depthOffsetX, depthOffsetY, backZAnchor);
				}
				// All shadow vertices take the same translucent black.
				colors[i] = shadowColor;
			}
		}

		/// <summary>
		/// Turns a whole glyph into a subscript: x and y are scaled by 0.618 about the origin, then
		/// moved down a quarter line, along x instead in vertical layouts. Line height 40 gives
		/// -10; vertical with rectFont.yMin -8 gives -10 - (-8) = -2 along x. Z is untouched, so
		/// depth keeps its full size.
		/// </summary>
		public static void DownWord(Vector3[] vertices, WordInfo wordInfo, bool isVertical)
		{
			if (vertices == null)
				return;

			float effectPercent = subOffsetPercent;						// 偏移量
			float effectOffset = wordInfo.wordLineHeight * effectPercent;
			if (isVertical)
			{
				effectOffset -= wordInfo.rectFont.yMin;
			}

			for (int i = 0; i < vertices.Length; ++i)
			{
				vertices[i].x *= subSupScale;
				vertices[i].y *= subSupScale;
				if (isVertical)
				{
					vertices[i].x += effectOffset;
				}
				else
				{
					vertices[i].y += effectOffset;
				}
			}
		}

		/// <summary>
		/// Span version: only translates this glyph's vertices in the shared buffer by the
		/// subscript offset, without scaling. vertStartIndex itself serves as the loop counter.
		/// </summary>
		public static void DownWord(Vector3[] vertices, int vertStartIndex, bool isVertical, WordInfo wordInfo)
		{
			int verticeCount = vertStartIndex + wordInfo.glyphData.verticeCount;

			float effectPercent = subOffsetPercent;						// 偏移量
			float effectOffset = wordInfo.wordLineHeight * effectPercent;

			if (isVertical)
			{
				effectOffset -= wordInfo.rectFont.yMin;
			}

			for (; vertStartIndex < verticeCount; ++vertStartIndex)
			{
				if (isVertical)
				{
					vertices[vertStartIndex].x += effectOffset;
				}
				else
				{
					vertices[vertStartIndex].y += effectOffset;
				}
			}
		}

		/// <summary>
		/// Superscript counterpart: scale by 0.618, then lift by 0.30 of line height (+12 for 40).
		/// Vertical layouts subtract rectFont.yMin and shift along x.
		/// </summary>
		public static void UpWord(Vector3[] vertices, WordInfo wordInfo, bool isVertical)
		{
			if (vertices == null)
				return;
			float effectPercent = supOffsetPercent; // 上标偏移量

			float effectOffset = wordInfo.wordLineHeight * effectPercent;
			if (isVertical)
			{
				effectOffset -= wordInfo.rectFont.yMin;
			}

			for (int i = 0; i < vertices.Length; ++i)
			{
				vertices[i].x *= subSupScale;
				vertices[i].y *= subSupScale;
				if (isVertical)
				{
					vertices[i].x += effectOffset;
				}
				else
				{
					vertices[i].y += effectOffset;
				}

			}
		}

		/// <summary>
		/// Span version of the superscript shift: translation only, with no scaling.
		/// </summary>
		public static void UpWord(Vector3[] vertices, int vertStartIndex, bool isVertical, WordInfo wordInfo)
		{
			int verticeCount = vertStartIndex + wordInfo.glyphData.verticeCount;

			float effectPercent = supOffsetPercent; // 上标偏移量

			float effectOffset = wordInfo.wordLineHeight * effectPercent;
			if (isVertical)
			{
				effectOffset -= wordInfo.rectFont.yMin;
			}

			for (; vertStartIndex < verticeCount; ++vertStartIndex)
			{
				if (isVertical)
				{
					vertices[vertStartIndex].x += effectOffset;
				}
				else
				{
					vertices[vertStartIndex].y += effectOffset;
				}
			}
		}
		/// <summary>
		/// Extrudes a flat line shape with the word's word-art and outline settings and colours it.
		/// ScaleVertices is called with 1/size before meshing and with size after SetDepth, so the
		/// two factors cancel.
		/// </summary>
		private static void SetModelHaveWordArtEffectAndOutline(WordInfo wordInfo, Color32 modelColor, ref Vector3[] vertices, ref int[] triangles
			, out int[] edgeTriangles, out int[] wordArtTriangles, out Color32[] colors)
		{
			Vector3[] backupVertices = vertices.Clone() as Vector3[];
			SharpFontMeshInfo.ScaleVertices(1.0F / wordInfo.size, vertices, backupVertices);
			List<Triangulation.Vertex> modelVertices = new List<Triangulation.Vertex>(vertices.Length);
			for (int i = 0; i < vertices.Length; ++i)
			{
				modelVertices.Add(new Triangulation.Vertex(vertices[i].x, vertices[i].y, vertices[i].z));
			}
			Triangulation.Mesh mesh = new Triangulation.Mesh(modelVertices,
				new List<int>(triangles));

			// The returned WordMesh's triangle list is read as consecutive sections: body from
			// triangleStartIndex, word art from wordArtTriangleStartIndex, and outline from
			// edgeTriangleStartIndex to the end.
			WordMesh newMesh = WordArtEffect.GetMeshInfo(wordInfo.wordArtGlyphType, wordInfo.depth > 0, wordInfo.outlineFilling.expand, 1, new int[] { 4 }, mesh, vertices);
			vertices = newMesh.vertices;
			// An out array stays null when its section is absent, so callers must handle null edge
			// and word-art triangles.
			edgeTriangles = null;
			wordArtTriangles = null;
			// A section exists only when its start lies past the previous section's start. Starts
			// 0, 0 and 12 with 36 indices mean no word art and an outline: body 0..12, edges
			// 12..36.
			bool haveWordArt = newMesh.wordArtTriangleStartIndex > newMesh.triangleStartIndex;
			bool isOutline = (!haveWordArt && newMesh.edgeTriangleStartIndex > newMesh.triangleStartIndex)
				|| (haveWordArt && newMesh.edgeTriangleStartIndex > newMesh.wordArtTriangleStartIndex);

			// The body ends where the next present section starts, or at the end of the list.
			int endIndex = newMesh.triangles.Length;
			if (haveWordArt) endIndex = newMesh.wordArtTriangleStartIndex;
			else if (isOutline) endIndex = newMesh.edgeTriangleStartIndex;
			triangles = ReadTriangles(newMesh, newMesh.triangleStartIndex, endIndex);
			if (haveWordArt)
			{
				endIndex = newMesh.triangles.Length;
				if (isOutline) endIndex = newMesh.edgeTriangleStartIndex;
				wordArtTriangles = ReadTriangles(newMesh, newMesh.wordArtTriangleStartIndex, endIndex);
			}
			if (isOutline)
			{
				edgeTriangles = ReadTriangles(newMesh, newMesh.edgeTriangleStartIndex, newMesh.triangles.Length);
			}

			// Fresh clone, because vertices now refers to the new mesh's array rather than the
			// input.
			backupVertices = vertices.Clone() as Vector3[];
			SharpFontMeshInfo.SetDepth(wordInfo.depth, vertices, backupVertices, newMesh, isOutline, wordInfo.outlineFilling.expand > 0);
			SharpFontMeshInfo.ScaleVertices(wordInfo.size, vertices, backupVertices);
			Color32 textColor = GenerateText.CalcFillingColor(wordInfo.hyperlinkInfo, wordInfo.charInfo.richInfo.textFilling, haveWordArt, true, wordInfo.textFilling.color);
			colors = new Color32[vertices.Length];
			// Vertices before edgeVerticeStartIndex belong to the body and take the text colour;
			// the rest are outline vertices and take the outline colour.
			if (isOutline)
			{
				for (int i = 0; i < newMesh.edgeVerticeStartIndex; ++i)
				{
					colors[i] = textColor;
				}

				Color32 outlineColor = GenerateText.CalcFillingColor(wordInfo.hyperlinkInfo, wordInfo.charInfo.richInfo.outlineFilling, haveWordArt, true, wordInfo.outlineFilling.color);
				for (int i = newMesh.edgeVerticeStartIndex; i < colors.Length; ++i)
				{
					colors[i] = outlineColor;
				}
			}
			else
			{
				for (int i = 0; i < colors.Length; ++i)
				{
					colors[i] = textColor;
				}
			}
		}
	}
}
