/*
 * Holds one glyph's data in a SharpFontMeshInfo struct and exposes its fields read-only.
 * SharpFontInfo fills it in two steps: Set stores the metrics and derives an em-relative bounding
 * box, and SetMeshInfo later attaches the triangulated mesh.
 */
using UnityEngine;
namespace PriviZo.FlyingText3D {
	public class SharpFontGlyph {

		/// <summary>
		/// SharpFontMeshInfo is a struct, so meshInfo returns a copy. Arrays inside it, such as
		/// vertices, are shared, but fields changed on the copy are not written back here; this
		/// includes scaleFactor and depth set by ScaleVertices or SetDepth.
		/// </summary>
		SharpFontMeshInfo _meshInfo;

		public SharpFontMeshInfo meshInfo {
			get {
				return _meshInfo;
			}
		}

		public uint glyphIndex {
			get { return _meshInfo.glyphIndex; }
		}
		public int resolution {
			get { return _meshInfo.resolution; }
		}

		public float xMin {
			get { return _meshInfo.xMin; }
		}

		public float xMax {
			get { return _meshInfo.xMax; }
		}

		public float yMin {
			get { return _meshInfo.yMin; }
		}

		public float yMax {
			get { return _meshInfo.yMax; }
		}

		public float advanceX {
			get { return _meshInfo.advanceX; }
		}
		public float advanceY {
			get { return _meshInfo.advanceY; }
		}

		public float horiBearingX {
			get { return _meshInfo.horiBearingX; }
		}

		public float horiBearingY {
			get { return _meshInfo.horiBearingY; }
		}

		public float vertBearingX {
			get { return _meshInfo.vertBearingX; }
		}

		public float vertBearingY {
			get { return _meshInfo.vertBearingY; }
		}

		public float width {
			get { return _meshInfo.width; }
		}

		public float height {
			get { return _meshInfo.height; }
		}

		public float scaleFactor {
			get { return _meshInfo.scaleFactor; }
		}

		public float depth {
			get { return _meshInfo.depth; }
		}

		public bool haveEdge {
			get {
				return _meshInfo.haveEdge;
			}
		}

		public float outlineWidth {
			get {
				return _meshInfo.outlineWidth;
			}
		}

		public float verticeCount {
			get {
				return _meshInfo.verticeCount;
			}
		}

		[System.Obsolete("Not support.")]
		public WordArtType wordArtType {
			get {
				return _meshInfo.wordArtType;
			}
		}

		public WordArtGlyphType wordArtGlyphType {
			get {
				return _meshInfo.wordArtGlyphType;
			}
		}

		public SharpFontGlyph() {
			_meshInfo = new SharpFontMeshInfo();
		}

		/// <summary>
		/// The metrics arrive already in font units, and dividing by unitsPerEM makes the box
		/// em-relative. With unitsPerEM 1000, horiBearingX 100, width 800, horiBearingY 700 and
		/// height 750, the box spans x 0.1 to 0.9 and y -0.05 to 0.7.
		/// </summary>
		public void Set(uint glyphIndex, float advanceX, float advanceY, float horiBearingX, float horiBearingY, float vertBearingX, float vertBearingY, float width, float height, float unitsPerEM) {
			_meshInfo.glyphIndex = glyphIndex;
			_meshInfo.advanceX = advanceX;
			_meshInfo.advanceY = advanceY;
			_meshInfo.horiBearingX = horiBearingX;
			_meshInfo.horiBearingY = horiBearingY;
			_meshInfo.vertBearingX = vertBearingX;
			_meshInfo.vertBearingY = vertBearingY;

			_meshInfo.width = width;
			_meshInfo.height = height;

			_meshInfo.xMin = horiBearingX / unitsPerEM;
			_meshInfo.xMax = (horiBearingX + width) / unitsPerEM;
			_meshInfo.yMin = (horiBearingY - height) / unitsPerEM;
			_meshInfo.yMax = horiBearingY / unitsPerEM;
		}

		/// <summary>
		/// Any WordArtType other than None maps to WordArtGlyphType.Type1.
		/// </summary>
		[System.Obsolete("Please use SetMeshInfo(int resolution, WordMesh wordMesh, bool haveEdge, float outlineWidth, WordArtGlyphType wordArtGlyphType) replace.")]
		public void SetMeshInfo(int resolution, WordMesh wordMesh, bool haveEdge, float outlineWidth, WordArtType wordArtType) {
			_meshInfo.resolution = resolution;
			_meshInfo.vertices = new Vector3[wordMesh.vertices.Length];
			wordMesh.vertices.CopyTo(_meshInfo.vertices, 0);
			_meshInfo.verticeCount = _meshInfo.vertices.Length;
			_meshInfo.wordMesh = wordMesh;
			_meshInfo.triangleCount = wordMesh.triangles.Length;
			_meshInfo.haveEdge = haveEdge;
			_meshInfo.outlineWidth = outlineWidth;
			_meshInfo.scaleFactor = -1f; //避免属性值重复判断条件
			_meshInfo.wordArtType = wordArtType;

			if (wordArtType == WordArtType.None) {
				_meshInfo.wordArtGlyphType = WordArtGlyphType.None;
			}
			else {
				_meshInfo.wordArtGlyphType = WordArtGlyphType.Type1;
			}
		}

		/// <summary>
		/// Attaches a triangulated mesh. vertices becomes a separate copy of wordMesh.vertices, so
		/// the mesh keeps the base positions that ScaleVertices and SetDepth read while the copy
		/// receives their results. scaleFactor is reset to -1 because ScaleVertices returns early
		/// when asked for the factor it already stores; the next call with any real factor
		/// therefore rebuilds x and y.
		/// </summary>
		public void SetMeshInfo(int resolution, WordMesh wordMesh, bool haveEdge, float outlineWidth, WordArtGlyphType wordArtGlyphType) {
			_meshInfo.resolution = resolution;
			_meshInfo.vertices = new Vector3[wordMesh.vertices.Length];
			wordMesh.vertices.CopyTo(_meshInfo.vertices, 0);
			_meshInfo.verticeCount = _meshInfo.vertices.Length;
			_meshInfo.wordMesh = wordMesh;
			_meshInfo.triangleCount = wordMesh.triangles.Length;
			_meshInfo.haveEdge = haveEdge;
			_meshInfo.outlineWidth = outlineWidth;
            //避免属性值重复判断条件
            _meshInfo.scaleFactor = -1f;
            _meshInfo.wordArtGlyphType = wordArtGlyphType;
		}
	}
}
