/*
 * Builds a flat, filled Unity mesh from an ordered list of polygon corner points. The mesh is a
 * triangle fan from the first point, in one vertex color, with UVs spread over the vertices' x/y
 * bounding box. The public CreateMesh makes a new GameObject with a MeshFilter and MeshRenderer.
 * The public UpdateMesh refills an existing object's mesh, and falls back to creating components
 * or a whole object when they are missing. Both return null when fewer than three points are
 * given. Double-face mode adds a reversed copy of the vertices so the surface can also be seen
 * from behind.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PriviZo.FlyingText3D
{
    public class ConvexPolygonPlaneMesh
    {
        /// <summary>
        /// Returns null and creates nothing for a null list or fewer than three points; otherwise
        /// returns a new object named ConvexPolygonPlaneMesh.
        /// </summary>
        public static GameObject CreateMesh(List<Vector3> nodeList, Material meshMaterial, Color color, bool doubleFace, int renderQueue = 3000)
        {
            if (!IsValid(nodeList))
                return null;

            GameObject meshPlane = new GameObject("ConvexPolygonPlaneMesh");
            var meshFilter = GetComponent<MeshFilter>(meshPlane);
            var meshRenderer = GetComponent<MeshRenderer>(meshPlane);

            if (meshMaterial != null)
            {
                // The render queue is written on the passed material object itself, so every
                // renderer sharing that material gets the same queue.
                meshMaterial.renderQueue = renderQueue;
                meshRenderer.sharedMaterial = meshMaterial;
            }

            UpdateMesh(meshFilter.mesh, nodeList, color, doubleFace);
            return meshPlane;
        }

        /// <summary>
        /// A null meshPlane goes through CreateMesh with the given material and queue. A non-null
        /// one keeps its renderer material unless it had no MeshFilter.
        /// </summary>
        public static GameObject UpdateMesh(GameObject meshPlane, List<Vector3> nodeList, Color color, bool doubleFace, Material meshMaterial = null, int renderQueue = 3000)
        {
            if (!IsValid(nodeList))
                return null;

            if (meshPlane == null)
                return CreateMesh(nodeList, meshMaterial, color, doubleFace, renderQueue);

            if (meshMaterial != null)
                meshMaterial.renderQueue = renderQueue;

            var meshFilter = meshPlane.GetComponent<MeshFilter>();
            if (meshFilter == null)
                CreateMesh(meshPlane, nodeList, meshMaterial, color, doubleFace);
            else
                UpdateMesh(meshFilter.mesh, nodeList, color, doubleFace);
            return meshPlane;
        }

        static void CreateMesh(GameObject meshPlane, List<Vector3> nodeList, Material meshMaterial, Color32 color, bool doubleFace)
        {
            var meshFilter = GetComponent<MeshFilter>(meshPlane);
            var meshRenderer = GetComponent<MeshRenderer>(meshPlane);

            Mesh mesh = new Mesh();
            UpdateMesh(mesh, nodeList, color, doubleFace);

            meshFilter.mesh = mesh;
            if (meshMaterial != null)
                meshRenderer.sharedMaterial = meshMaterial;
        }

    	static void UpdateMesh(Mesh mesh, List<Vector3> nodeList, Color32 color, bool doubleFace)
        {
            // Fan layout with unshared vertices: 4 points p0..p3 give 2 triangles
            // (p0,p1,p2),(p0,p2,p3), which is 6 vertices, or 12 with doubleFace.
            var vertices = GetVertices(nodeList);
            if (doubleFace)
            {
                // Reversing the whole array reverses each triangle's winding. [a0 b0 c0 a1 b1 c1]
                // becomes [c1 b1 a1 c0 b0 a0], so the appended half faces the opposite way.
                Vector3[] verticeReverse = new Vector3[vertices.Length];
                vertices.CopyTo(verticeReverse, 0);
                Array.Reverse(verticeReverse);

                Array.Resize(ref vertices, vertices.Length * 2);
                verticeReverse.CopyTo(vertices, verticeReverse.Length);
            }

            // Clearing first keeps old triangle indices from pointing past a shorter new vertex
            // array.
            mesh.Clear();
            mesh.vertices = vertices;
            mesh.uv = GetUV(vertices);
            // Each triangle has its own three vertices, so the index list is just 0,1,2,...,n-1.
            mesh.triangles = GetMeshTriangles(vertices.Length);
            mesh.colors32 = GetColor(color, vertices.Length);
            mesh.RecalculateBounds();
            mesh.RecalculateNormals();
        }

        /// <summary>
        /// Only x and y are used; z is ignored. Example: x ranging 2..6 maps a vertex at x=3 to
        /// u=0.25.
        /// </summary>
        static Vector2[] GetUV(Vector3[] vertices)
        {
            Vector2[] uv = new Vector2[vertices.Length];
            float minX = float.MaxValue;
            float maxX = float.MinValue;
            float minY = float.MaxValue;
            float maxY = float.MinValue;
            for (int i = 0; i < vertices.Length; i++)
            {
                if (vertices[i].x < minX)
                    minX = vertices[i].x;

                if (vertices[i].x > maxX)
                    maxX = vertices[i].x;

                if (vertices[i].y < minY)
                    minY = vertices[i].y;

                if (vertices[i].y > maxY)
                    maxY = vertices[i].y;
            }

            float width = maxX - minX;
            float height = maxY - minY;
            for (int i = 0; i < vertices.Length; i++)
            {
                uv[i] = new Vector2((vertices[i].x - minX) / width, (vertices[i].y - minY) / height);
            }
            return uv;
        }

        static Vector3[] GetVertices(List<Vector3> nodeList)
        {
            int offset = 0;
            int trianglesCount = nodeList.Count - 2;
            Vector3[] vertices = new Vector3[trianglesCount * 3];
            for (int i = 1; i <= trianglesCount; i++)
            {
                vertices[offset++] = nodeList[0];
                vertices[offset++] = nodeList[i];
                vertices[offset++] = nodeList[i + 1];
            }

            return vertices;
        }

        static int[] GetMeshTriangles(int vertexCount)
        {
            int[] triangles = new int[vertexCount];
            for (int i = 0; i < vertexCount; i++)
            {
                triangles[i] = i;
            }

            return triangles;
        }

        static Color32[] GetColor(Color32 color, int vertexCount)
        {
            Color32[] colors = new Color32[vertexCount];
            for (int i = 0; i < vertexCount; i++)
            {
                colors[i] = color;
            }
            return colors;
        }

        /// <summary>
        /// False for null or fewer than three points, with an error logged.
        /// </summary>
        static bool IsValid(List<Vector3> nodeList)
        {
            if (nodeList == null || nodeList.Count <= 2)
            {
                Log.LogError("Node list count less than 3.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Get-or-add helper; returns null for a null object instead of adding anything.
        /// </summary>
        static T GetComponent<T>(GameObject obj) where T : Component
        {
            if (obj == null)
                return null;

            T component = obj.GetComponent<T>();
            if (component == null)
                component = obj.AddComponent<T>();

            return component;
        }
    }
}
