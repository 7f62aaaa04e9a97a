// Stand-in for the Unity engine: meshes, renderers, materials, shaders, textures, Resources and
// Camera. Nothing is drawn; the objects keep what is set on them, and Mesh computes real bounds
// and normals. Camera.pixelWidth/pixelHeight are settable here (stand-in API).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        Vector3[] m_Normals = new Vector3[0];
        Vector2[] m_UV = new Vector2[0];
        Color32[] m_Colors = new Color32[0];
        List<int[]> m_SubMeshes = new List<int[]> { new int[0] };
        Bounds m_Bounds;

        public Vector3[] vertices { get { return Copy(m_Vertices); } set { m_Vertices = Copy(value); } }
        public Vector3[] normals { get { return Copy(m_Normals); } set { m_Normals = Copy(value); } }
        public Vector2[] uv { get { return Copy(m_UV); } set { m_UV = Copy(value); } }
        public Color32[] colors32 { get { return Copy(m_Colors); } set { m_Colors = Copy(value); } }
        public int vertexCount { get { return m_Vertices.Length; } }
        public Bounds bounds { get { return m_Bounds; } set { m_Bounds = value; } }

        // All sub-meshes one after the other; setting it leaves a single sub-mesh.
        public int[] triangles
        {
            get
            {
                List<int> all = new List<int>();
                foreach (int[] t in m_SubMeshes) all.AddRange(t);
                return all.ToArray();
            }
            set
            {
                // No index is checked against vertexCount or for a length that is a multiple of
                // three here; Unity refuses triangles that reference vertices out of bounds and
                // logs an error.
                m_SubMeshes = new List<int[]> { Copy(value) };
                RecalculateBounds();
            }
        }

        public int subMeshCount
        {
            get { return m_SubMeshes.Count; }
            set
            {
                while (m_SubMeshes.Count > value) m_SubMeshes.RemoveAt(m_SubMeshes.Count - 1);
                while (m_SubMeshes.Count < value) m_SubMeshes.Add(new int[0]);
            }
        }

        public void SetTriangles(int[] triangles, int submesh)
        {
            if (submesh < 0 || submesh >= m_SubMeshes.Count)
            {
                Debug.LogError("Failed setting triangles. Submesh index is out of bounds.");
                return;
            }
            m_SubMeshes[submesh] = Copy(triangles);
            RecalculateBounds();
        }

        public int[] GetTriangles(int submesh)
        {
            return Copy(m_SubMeshes[submesh]);
        }

        public void Clear()
        {
            m_Vertices = new Vector3[0];
            m_Normals = new Vector3[0];
            m_UV = new Vector2[0];
            m_Colors = new Color32[0];
            m_SubMeshes = new List<int[]> { new int[0] };
            m_Bounds = new Bounds();
        }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0)
            {
                m_Bounds = new Bounds();
                return;
            }
            Vector3 min = m_Vertices[0], max = m_Vertices[0];
            foreach (Vector3 v in m_Vertices)
            {
                min = Vector3.Min(min, v);
                max = Vector3.Max(max, v);
            }
            m_Bounds = new Bounds();
            m_Bounds.SetMinMax(min, max);
        }

        // Each vertex gets the sum of the normals of its triangles, weighted by their area,
        // normalised.
        public void RecalculateNormals()
        {
            Vector3[] n = new Vector3[m_Vertices.Length];
            foreach (int[] t in m_SubMeshes)
            {
                for (int i = 0; i + 2 < t.Length; i += 3)
                {
                    Vector3 a = m_Vertices[t[i]], b = m_Vertices[t[i + 1]], c = m_Vertices[t[i + 2]];
                    Vector3 face = Vector3.Cross(b - a, c - a);
                    n[t[i]] += face;
                    n[t[i + 1]] += face;
                    n[t[i + 2]] += face;
                }
            }
            for (int i = 0; i < n.Length; i++)
            {
                n[i] = n[i].normalized;
            }
            m_Normals = n;
        }

        internal override Object Clone()
        {
            Mesh m = new Mesh();
            m.m_Vertices = Copy(m_Vertices);
            m.m_Normals = Copy(m_Normals);
            m.m_UV = Copy(m_UV);
            m.m_Colors = Copy(m_Colors);
            m.m_SubMeshes = m_SubMeshes.ConvertAll(Copy);
            m.m_Bounds = m_Bounds;
            return m;
        }

        static T[] Copy<T>(T[] a)
        {
            return a == null ? new T[0] : (T[])a.Clone();
        }
    }

    public sealed class MeshFilter : Component
    {
        Mesh m_Mesh;
        bool m_Owned;

        public Mesh sharedMesh
        {
            get { return m_Mesh; }
            set { m_Mesh = value; m_Owned = false; }
        }

        // The filter's own mesh: a new empty one if there is none, or a copy of a shared one made
        // on first access.
        public Mesh mesh
        {
            get
            {
                if (m_Mesh == null)
                {
                    m_Mesh = new Mesh();
                    m_Owned = true;
                }
                else if (!m_Owned)
                {
                    Mesh copy = (Mesh)m_Mesh.Clone();
                    copy.name = m_Mesh.name + " Instance";
                    m_Mesh = copy;
                    m_Owned = true;
                }
                return m_Mesh;
            }
            set { m_Mesh = value; m_Owned = true; }
        }

        internal override Component CopyFields()
        {
            MeshFilter copy = (MeshFilter)base.CopyFields();
            copy.m_Owned = false;
            return copy;
        }
    }

    public class Renderer : Component
    {
        Material[] m_Materials = new Material[0];
        bool[] m_Owned = new bool[0];

        public bool enabled { get; set; } = true;
        public bool receiveShadows { get; set; } = true;

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { SetSlot0(value, false); }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { SetAll(value, false); }
        }

        // The renderer's own material: a copy of a shared one is made on first access.
        public Material material
        {
            get { return m_Materials.Length > 0 ? Own(0) : null; }
            set { SetSlot0(value, true); }
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < m_Materials.Length; i++) Own(i);
                return (Material[])m_Materials.Clone();
            }
            set { SetAll(value, true); }
        }

        // The world-space box around the mesh of the MeshFilter beside this renderer.
        public Bounds bounds
        {
            get
            {
                MeshFilter f = GetComponent<MeshFilter>();
                Bounds local = f != null && f.sharedMesh != null ? f.sharedMesh.bounds : new Bounds();
                Bounds world = new Bounds(transform.TransformPoint(local.center), Vector3.zero);
                Vector3 e = local.extents;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
                    world.Encapsulate(transform.TransformPoint(local.center + corner));
                }
                return world;
            }
        }

        Material Own(int i)
        {
            if (m_Materials[i] != null && !m_Owned[i])
            {
                Material copy = new Material(m_Materials[i]);
                copy.name = m_Materials[i].name + " (Instance)";
                m_Materials[i] = copy;
                m_Owned[i] = true;
            }
            return m_Materials[i];
        }

        void SetSlot0(Material m, bool owned)
        {
            if (m_Materials.Length == 0)
            {
                m_Materials = new Material[1];
                m_Owned = new bool[1];
            }
            m_Materials[0] = m;
            m_Owned[0] = owned;
        }

        void SetAll(Material[] ms, bool owned)
        {
            m_Materials = (Material[])ms.Clone();
            m_Owned = new bool[ms.Length];
            for (int i = 0; i < ms.Length; i++) m_Owned[i] = owned;
        }

        internal override Component CopyFields()
        {
            Renderer copy = (Renderer)base.CopyFields();
            copy.m_Materials = (Material[])m_Materials.Clone();
            copy.m_Owned = new bool[m_Materials.Length];
            return copy;
        }
    }

    public sealed class MeshRenderer : Renderer
    {
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();
        readonly Dictionary<string, Vector2> m_Scales = new Dictionary<string, Vector2>();
        int m_RenderQueue = -1;

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        // Copies the shader, the render queue and every property of the source.
        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            m_RenderQueue = source.m_RenderQueue;
            m_Colors = new Dictionary<string, Color>(source.m_Colors);
            m_Floats = new Dictionary<string, float>(source.m_Floats);
            m_Textures = new Dictionary<string, Texture>(source.m_Textures);
            m_Offsets = new Dictionary<string, Vector2>(source.m_Offsets);
            m_Scales = new Dictionary<string, Vector2>(source.m_Scales);
        }

        public Shader shader { get; set; }

        // -1 means the shader's queue, which is the geometry queue (2000) for the placeholder
        // shaders.
        public int renderQueue
        {
            get { return m_RenderQueue >= 0 ? m_RenderQueue : 2000; }
            set { m_RenderQueue = value; }
        }

        public bool HasProperty(string name)
        {
            // _Color and _MainTex count as present whatever the shader is; in Unity the answer
            // depends on the properties the material's shader declares.
            return name == "_Color" || name == "_MainTex" || m_Colors.ContainsKey(name) || m_Floats.ContainsKey(name)
                || m_Textures.ContainsKey(name) || m_Offsets.ContainsKey(name) || m_Scales.ContainsKey(name);
        }

        public void SetColor(string name, Color value) { m_Colors[name] = value; }
        public Color GetColor(string name) { Color c; return m_Colors.TryGetValue(name, out c) ? c : default(Color); }
        public void SetFloat(string name, float value) { m_Floats[name] = value; }
        public float GetFloat(string name) { float f; return m_Floats.TryGetValue(name, out f) ? f : 0f; }
        public void SetTexture(string name, Texture value) { m_Textures[name] = value; }
        public Texture GetTexture(string name) { Texture t; return m_Textures.TryGetValue(name, out t) ? t : null; }
        public void SetTextureOffset(string name, Vector2 value) { m_Offsets[name] = value; }
        public void SetTextureScale(string name, Vector2 value) { m_Scales[name] = value; }
        public Vector2 GetTextureOffset(string name) { Vector2 v; return m_Offsets.TryGetValue(name, out v) ? v : Vector2.zero; }
        public Vector2 GetTextureScale(string name) { Vector2 v; return m_Scales.TryGetValue(name, out v) ? v : Vector2.one; }

        internal override Object Clone()
        {
            return new Material(this);
        }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

        Shader()
        {
        }

        // Answers a blank placeholder named after the name asked for.
        public static Shader Find(string name)
        {
            Shader s;
            // This never answers null, so a misspelt shader name goes unnoticed; Unity's
            // Shader.Find returns null for a shader it cannot find.
            if (!s_Shaders.TryGetValue(name, out s) || s == null)
            {
                s = new Shader { name = name };
                s_Shaders[name] = s;
            }
            return s;
        }
    }

    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    public sealed class Texture2D : Texture
    {
        byte[] m_Data;
        Color[] m_Pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (m_Pixels == null) m_Pixels = new Color[width * height];
            m_Pixels[y * width + x] = color;
        }

        // Pixels never set (or only loaded from an image, which is not decoded) read as clear.
        public Color GetPixel(int x, int y)
        {
            return m_Pixels == null ? Color.clear : m_Pixels[y * width + x];
        }

        /// <summary>
        /// Does nothing here; Unity uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply()
        {
        }

        // Takes the size from a PNG or JPEG header and keeps the bytes; the pixels are not
        // decoded. Anything else leaves the texture as it was and answers false.
        public bool LoadImage(byte[] data)
        {
            int w, h;
            if (!ReadSize(data, out w, out h)) return false;
            width = w;
            height = h;
            m_Data = (byte[])data.Clone();
            return true;
        }

        static bool ReadSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d == null) return false;
            byte[] png = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
            if (d.Length >= 24 && d.AsSpan(0, 8).SequenceEqual(png))
            {
                w = d[16] << 24 | d[17] << 16 | d[18] << 8 | d[19];
                h = d[20] << 24 | d[21] << 16 | d[22] << 8 | d[23];
                return w > 0 && h > 0;
            }
            if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
            {
                // Walks the segments up to a start-of-frame marker (C0-CF except C4, C8, CC).
                int i = 2;
                while (i + 9 < d.Length && d[i] == 0xFF)
                {
                    int marker = d[i + 1];
                    if (marker == 0xFF)
                    {
                        i++;
                        continue;
                    }
                    int length = d[i + 2] << 8 | d[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        h = d[i + 5] << 8 | d[i + 6];
                        w = d[i + 7] << 8 | d[i + 8];
                        return w > 0 && h > 0;
                    }
                    i += 2 + length;
                }
            }
            return false;
        }
    }

    public static class Resources
    {
        static readonly Dictionary<(Type, string), Object> s_Loaded = new Dictionary<(Type, string), Object>();

        // No assets ship with the stand-in: answers a blank placeholder of the type asked for,
        // named after the path, the same one for the same path.
        public static T Load<T>(string path) where T : Object
        {
            Object o;
            if (s_Loaded.TryGetValue((typeof(T), path), out o) && o != null) return (T)o;
            if (typeof(T) == typeof(Material)) o = new Material(Shader.Find("Standard"));
            else if (typeof(T) == typeof(Texture2D) || typeof(T) == typeof(Texture)) o = new Texture2D(2, 2);
            else if (typeof(T) == typeof(Mesh)) o = new Mesh();
            else return null;
            o.name = path;
            s_Loaded[(typeof(T), path)] = o;
            return (T)o;
        }

        /// <summary>
        /// Frees nothing and returns nothing here, and loaded placeholders stay cached in s_Loaded;
        /// Unity's version starts an unload and returns an AsyncOperation.
        /// </summary>
        public static void UnloadUnusedAssets()
        {
        }
    }

    public sealed class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        /// <summary>
        /// Always false and has no setter; a Unity camera can be switched to orthographic
        /// projection.
        /// </summary>
        public bool orthographic { get { return false; } }

        /// <summary>The screen size in pixels. Settable: stand-in API.</summary>
        public int pixelWidth { get; set; } = 1920;
        public int pixelHeight { get; set; } = 1080;

        public float aspect { get { return (float)pixelWidth / pixelHeight; } }

        // A perspective ray through the screen point (pixels, origin bottom left), starting on
        // the near plane.
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float tan = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);
            float x = (2f * pos.x / pixelWidth - 1f) * tan * aspect;
            float y = (2f * pos.y / pixelHeight - 1f) * tan;
            Vector3 dir = transform.rotation * new Vector3(x, y, 1f);
            return new Ray(transform.position + dir * nearClipPlane, dir);
        }
    }
}
