/*
 * Holds one glyph's metrics and mesh, with vertices as a working copy of wordMesh.vertices
 * (baseVertices). Vertices below backVerticeStartIndex are treated as front, those up to
 * edgeVerticeStartIndex as back, and the rest as edge blocks. ScaleVertices rewrites x and y, and
 * SetDepth rewrites z, each from the base positions. The instance versions remember the last value
 * and skip repeats, while the static versions can run on any arrays.
 */
using UnityEngine;
namespace PriviZo.FlyingText3D {
    public struct SharpFontMeshInfo {

        public uint glyphIndex;
        public int resolution;

        public float xMin;
        public float xMax;
        public float yMin;
        public float yMax;

        public float advanceX;
        public float advanceY;
        public float horiBearingX;
        public float horiBearingY;
        public float vertBearingX;
        public float vertBearingY;
        public float width;
        public float height;

        public float scaleFactor;
        /// <summary>
        /// depth starts at 0, so a first SetDepth(0) writes nothing and vertices keep the z copied
        /// from baseVertices.
        /// </summary>
        public float depth;

        /// <summary>
        /// Working positions: x and y are the base x and y times scaleFactor, and z is the base z
        /// plus the depth offset; baseVertices itself is not changed by these methods.
        /// </summary>
        public Vector3[] vertices;
        public int verticeCount;

        public WordMesh wordMesh;
        public int triangleCount;

        public bool haveEdge;
        public float outlineWidth;

		[System.Obsolete("Don't use this.")]
		public WordArtType wordArtType;
        public WordArtGlyphType wordArtGlyphType;

        public Vector3[] baseVertices {
            get {
                return wordMesh.vertices;
            }
            set {
                wordMesh.vertices = value;
            }
        }

        public int[] triangles {
            get {
                return wordMesh.triangles;
            }
            set {
                wordMesh.triangles = value;
            }
        }

        public int fronVerticeStartIndex {
            get {
                return this.wordMesh.fronVerticeStartIndex;
            }
        }

        public int backVerticeStartIndex {
            get {
                return this.wordMesh.backVerticeStartIndex;
            }
        }

        public int edgeVerticeStartIndex {
            get {
                return this.wordMesh.edgeVerticeStartIndex;
            }
        }

        public int subMeshCount {
            get {
                return this.wordMesh.subMeshCount;
            }
        }

        public int triangleStartIndex {
            get {
                return wordMesh.triangleStartIndex;
            }
        }

        public int wordArtTriangleStartIndex {
            get {
                return wordMesh.wordArtTriangleStartIndex;
            }
        }

        public int edgeTriangleStartIndex {
            get {
                return wordMesh.edgeTriangleStartIndex;
            }
        }

        /// <summary>
        /// Outline geometry is assumed whenever the outline width is positive.
        /// </summary>
        public bool embold {
            get {
                return outlineWidth > 0;
            }
        }

        /// <summary>
        /// Negative depth is clamped to 0 before the comparison, so repeated calls with the same
        /// effective depth do nothing.
        /// </summary>
        public void SetDepth(float depth) {
            if (depth < 0f) {
                depth = 0f;
            }
            if (this.depth == depth) {
                return;
            }
            this.depth = depth;
            SetDepth(depth, vertices, baseVertices, wordMesh, haveEdge, embold);
        }

        public void ScaleVertices(float scaleFactor) {
            if (this.scaleFactor == scaleFactor) {
                return;
            }
            this.scaleFactor = scaleFactor;
            ScaleVertices(scaleFactor, vertices, baseVertices);
        }

        /// <summary>
        /// Front vertices move to base z minus depth/2 and back vertices to base z plus depth/2;
        /// with depth 2 they land at -1 and +1 from base. Every slot of an edge block takes its
        /// offset from the base z of the block's first vertex.
        /// </summary>
        public static void SetDepth(float depth, Vector3[] vertices, Vector3[] baseVertices, WordMesh wordMesh, bool haveEdge, bool embold) {
            if (depth < 0f) {
                depth = 0f;
            }
            float pDepth = -depth * 0.5f;
            float nDepth = -pDepth;
            // The outline layers use a tenth of the offset while depth is at most
            // Text3DSetting.Depth times WordArtTextureScale; for depth 2 under that limit they sit
            // at 0.1 from base instead of 1.
            float embol_pDepth = depth <= Text3DSetting.Depth * Text3DSetting.WordArtTextureScale ? pDepth * 0.1f : pDepth;
            float embol_nDepth = depth <= Text3DSetting.Depth * Text3DSetting.WordArtTextureScale ? nDepth * 0.1f : nDepth;
            int edgeVerCount = 0;
            for (int i = 0; i < vertices.Length;) {
                if (i < wordMesh.backVerticeStartIndex) {
                    vertices[i].z = baseVertices[i].z + pDepth;
                    i++;
                }
                else if (i < wordMesh.edgeVerticeStartIndex) {
                    vertices[i].z = baseVertices[i].z + nDepth;
                    i++;
                }
                else {
                    edgeVerCount = 0;
                    if (haveEdge) {
                        // The six side slots go front, back, front, back, back, front.
                        vertices[i].z = baseVertices[i].z + pDepth;
                        vertices[i + 1].z = baseVertices[i].z + nDepth;
                        vertices[i + 2].z = baseVertices[i].z + pDepth;
                        vertices[i + 3].z = baseVertices[i].z + nDepth;
                        vertices[i + 4].z = baseVertices[i].z + nDepth;
                        vertices[i + 5].z = baseVertices[i].z + pDepth;
                        edgeVerCount += 6;
                    }
                    if (embold) {
                        //front
                        vertices[i + 6].z = baseVertices[i].z + embol_nDepth;
                        vertices[i + 7].z = baseVertices[i].z + embol_nDepth;
                        vertices[i + 8].z = baseVertices[i].z + embol_nDepth;
                        vertices[i + 9].z = baseVertices[i].z + embol_nDepth;
                        vertices[i + 10].z = baseVertices[i].z + embol_nDepth;
                        vertices[i + 11].z = baseVertices[i].z + embol_nDepth;
                        //back
                        vertices[i + 12].z = baseVertices[i].z + embol_pDepth;
                        vertices[i + 13].z = baseVertices[i].z + embol_pDepth;
                        vertices[i + 14].z = baseVertices[i].z + embol_pDepth;
                        vertices[i + 15].z = baseVertices[i].z + embol_pDepth;
                        vertices[i + 16].z = baseVertices[i].z + embol_pDepth;
                        vertices[i + 17].z = baseVertices[i].z + embol_pDepth;
                        edgeVerCount += 12;
                    }
                    // WordArtEffect.GetMeshInfo makes edge vertices only when haveEdge or embold is
                    // set, always 6 side slots plus 12 with embold, so edgeVerCount is not 0 here;
                    // embold without haveEdge would step 12 over 18-vertex blocks, so callers pass
                    // haveEdge whenever embold.
                    i += edgeVerCount;
                }
            }
        }

        /// <summary>
        /// Only x and y are scaled, so scaling and depth do not interfere; vertices must be at
        /// least as long as baseVertices.
        /// </summary>
        public static void ScaleVertices(float scaleFactor, Vector3[] vertices, Vector3[] baseVertices) {
            for (int i = 0; i < baseVertices.Length; i++) {
                vertices[i].x = baseVertices[i].x * scaleFactor;
                vertices[i].y = baseVertices[i].y * scaleFactor;
            }
        }
    }
}
