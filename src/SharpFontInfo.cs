/*
 * Wraps one FreeType face and caches per-character glyph data built from it. SetFont must run
 * first: it takes the face, fixes the character size, reads the bounding box and line height, and
 * derives Divisor1024. SetGlyphBaseData loads a glyph's metrics into the glyphs cache.
 * SetGlyphMeshData also decomposes the outline, triangulates it and stores the mesh on the cached
 * SharpFontGlyph. Both read the face's single current glyph slot, so each load must be followed
 * directly by its read.
 */
using UnityEngine;
using SharpFont;
using System.Collections.Generic;
namespace PriviZo.FlyingText3D {
	public class SharpFontInfo {
		private Face _face;
		public string path {
			get;
			private set;
		}
		public int indexInList {
			get;
			set;
		}
		public float unitsPerEM {
			get;
			private set;
		}
		public string familyName {
			get;
			private set;
		}
		public string displayName {
			get;
			set;
		}
		public Dictionary<int, string> allFullName {
			get;
			set;
		}
		public int lineHeight {
			get;
			private set;
		}
		public int fontXMin {
			get;
			private set;
		}
		public int fontXMax {
			get;
			private set;
		}
		public int fontYMin {
			get;
			private set;
		}
		public int fontYMax {
			get;
			private set;
		}

		/// <summary>
		/// unitsPerEM / 1024, applied to metrics read at the 1024 character size set in SetFont;
		/// with unitsPerEM 2048 it is 2, so a 512 advance becomes 1024.
		/// </summary>
		public float Divisor1024 = 1;

		private Dictionary<char, SharpFontGlyph> _glyphs = new Dictionary<char, SharpFontGlyph>();

		public Dictionary<char, SharpFontGlyph> glyphs {
			get {
				return _glyphs;
			}
		}

		/// <summary>
		/// Runs SetLineHeight after the bounding box is read, because it widens those values.
		/// </summary>
		public void SetFont(Face face, string path, Dictionary<int, string> allFullName) {
			_face = face;
			_face.SetCharSize(0, 1024, 0, 72);
			this.path = path;
			unitsPerEM = _face.UnitsPerEM;
			familyName = _face.FamilyName;
			this.allFullName = allFullName;
			fontXMin = _face.BBox.Left;
			fontXMax = _face.BBox.Right;
			fontYMin = _face.BBox.Bottom;
			fontYMax = _face.BBox.Top;
			SetLineHeight();
			Divisor1024 = unitsPerEM * (1 / 1024f);
		}

		public bool SetGlyphBaseData(char character) {
			if (HasCharacter(character) == false) {
				return false;
			}
			if (_glyphs.ContainsKey(character)) {
				return true;
			}

			uint glyphIndex = _face.GetCharIndex(character);
			_face.LoadGlyph(glyphIndex, LoadFlags.Default, LoadTarget.Normal);
			SetGlyphToDic(character, glyphIndex);

			return true;
		}

		[System.Obsolete("Plase use SetGlyphMeshData(char character, int resolution, bool haveEdge, float outlineWidth, WordArtGlyphType wordArtGlyphType) replace.")]
		public bool SetGlyphMeshData(char character, int resolution, bool haveEdge, float outlineWidth, WordArtType wordArtType) {
			return SetGlyphMeshData(character, resolution, haveEdge, outlineWidth, wordArtType == WordArtType.Magma ? WordArtGlyphType.Type1 : WordArtGlyphType.None);
		}

		public bool SetGlyphMeshData(char character, int resolution, bool haveEdge, float outlineWidth, WordArtGlyphType wordArtGlyphType) {
			if (HasCharacter(character) == false) {
				return false;
			}

			if(resolution < 2) {
				resolution = 2;
			}

			// A cached mesh is reused only when resolution, edge, outline width and word-art type
			// all match; otherwise the glyph is reloaded and its mesh rebuilt, while the stored
			// metrics stay.
			if (_glyphs.ContainsKey(character) && _glyphs[character].resolution == resolution && _glyphs[character].haveEdge == haveEdge && _glyphs[character].outlineWidth == outlineWidth && _glyphs[character].wordArtGlyphType == wordArtGlyphType) {
				return true;
			}

			uint glyphIndex = _face.GetCharIndex(character);
			_face.LoadGlyph(glyphIndex, LoadFlags.Default, LoadTarget.Normal);

			if (!_glyphs.ContainsKey(character)) {
				SetGlyphToDic(character, glyphIndex);
			}

			SharpFontGlyph sharpFontGlyph = _glyphs[character];

			// Glyphs without contours, such as a space, keep only their metrics and no mesh, and
			// the call still returns true.
			int contourCount = _face.Glyph.Outline.ContoursCount;
			if (contourCount > 0) {
				// PostScript-oriented outlines are reversed so every outline reaches
				// DecomposeOutline with the same winding.
				bool isPostScript = (_face.Glyph.Outline.GetOrientation() == Orientation.PostScript);
				if (isPostScript) {
					_face.Glyph.Outline.Reverse();
				}
				if (resolution < 2) {
					resolution = 2;
				}
				Triangulation.Vertex[] vertices;
				int[] contours;
				// If decomposition fails, the glyph gets no new mesh but true is still returned.
				if (DecomposeOutline.Decompose(_face.Glyph.Outline, 1f / resolution, out vertices, out contours) == false) {
					return true;
				}
				int contoursIndex = 0;
				int verticesIndex = 0;

				// contours holds the index in vertices of each contour's last vertex. With
				// contours {3, 7}, the first contour takes vertices 0 to 3 (size 3+1) and the
				// second takes 4 to 7 (size 7-3).
				Triangulation.Vertex[] elements = new Triangulation.Vertex[contours[contoursIndex] + 1];
				Triangulation.Polygon polygon = new Triangulation.Polygon();
				for (int i = 0; i < vertices.Length; i++) {
					elements[verticesIndex++] = vertices[i];
					if (i == contours[contoursIndex]) {
						polygon.AddContour(new Triangulation.Contour(elements));
						contoursIndex++;
						verticesIndex = 0;
						if (contoursIndex < contours.Length) {
							elements = new Triangulation.Vertex[contours[contoursIndex] - contours[contoursIndex - 1]];
						}
					}
				}
				var mesh = Triangulation.Triangulation.Triangulate(polygon);

				Vector3[] vertices_v3 = new Vector3[mesh.Vertices.Count];

				for (int i = 0; i < mesh.Vertices.Count; i++) {
					vertices_v3[i] = VertexToVector3(mesh.Vertices[i]);
				}

				var wordMesh = WordArtEffect.GetMeshInfo(wordArtGlyphType, haveEdge, outlineWidth, contourCount, contours, mesh, vertices_v3);
				sharpFontGlyph.SetMeshInfo(resolution, wordMesh, haveEdge, outlineWidth, wordArtGlyphType);
			}
			return true;
		}

		public bool HasCharacter(char character) {
			// True when the face maps the character to a glyph index other than 0, and always for
			// '\n' and '\t', so line breaks and tabs pass even in fonts without them.
			return !(_face.GetCharIndex(character) <= 0u && character != '\n') || character == '\t';
		}

		public bool HasFontName(string name) {
			if (string.IsNullOrEmpty(name)) {
				return false;
			}
			return allFullName.ContainsValue(name);
		}

		/// <summary>
		/// Afterwards _face is null, so HasCharacter and the glyph methods can no longer be used.
		/// </summary>
		public void DisposeFace() {
			if (_face != null) {
				_face.Dispose();
				_face = null;
			}
		}

		private void SetGlyphToDic(char character, uint glyphIndex) {
			SharpFontGlyph ninetailKonGlyphABC = new SharpFontGlyph();

			ninetailKonGlyphABC.Set(glyphIndex,
				_face.Glyph.Metrics.HorizontalAdvance.ToSingle() * Divisor1024,
				_face.Glyph.Metrics.VerticalAdvance.ToSingle() * Divisor1024,
				_face.Glyph.Metrics.HorizontalBearingX.ToSingle() * Divisor1024,
				_face.Glyph.Metrics.HorizontalBearingY.ToSingle() * Divisor1024,
				_face.Glyph.Metrics.VerticalBearingX.ToSingle() * Divisor1024,
				_face.Glyph.Metrics.VerticalBearingY.ToSingle() * Divisor1024,
				_face.Glyph.Metrics.Width.ToSingle() * Divisor1024,
				_face.Glyph.Metrics.Height.ToSingle() * Divisor1024,
				unitsPerEM);

			_glyphs[character] = ninetailKonGlyphABC;
		}

		private void SetLineHeight() {
			// With unitsPerEM 1000, lineHeight is 1200, fontYMax rises by 100 and fontYMin drops
			// by 100.
			lineHeight = Mathf.RoundToInt(unitsPerEM * 1.2f);
			fontYMax += Mathf.RoundToInt(unitsPerEM * 0.1f);
			fontYMin -= Mathf.RoundToInt(unitsPerEM * 0.1f);
		}

		private Vector3 VertexToVector3(Triangulation.Vertex vertex) {
			return new Vector3((float)vertex.x, (float)vertex.y, (float)vertex.z);
		}
	}
}
