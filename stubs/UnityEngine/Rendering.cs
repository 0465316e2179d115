// Stand-in for the engine's rendering objects: Shader, Material, MaterialPropertyBlock, textures, Sprite, Mesh,
// MeshFilter, the renderers, Graphics.Blit and RenderSettings. Nothing is drawn; they hold what is set on them.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        // No shader library here: any name finds a shader of that name.
        public static Shader Find(string name) => new Shader { name = name };
    }

    // Property values by name, as a material or a property block keeps them (colors and vectors share one slot).
    public class MaterialPropertyBlock
    {
        internal Dictionary<string, float> floats = new Dictionary<string, float>();
        internal Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();

        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0f;
        public void SetVector(string name, Vector4 value) { vectors[name] = value; }
        public Vector4 GetVector(string name) => vectors.TryGetValue(name, out Vector4 v) ? v : Vector4.zero;
        public void SetColor(string name, Color value) { vectors[name] = value; }
        public Color GetColor(string name) => GetVector(name);

        internal void CopyFrom(MaterialPropertyBlock other)
        {
            floats = new Dictionary<string, float>(other.floats);
            vectors = new Dictionary<string, Vector4>(other.vectors);
        }
    }

    public class Material : Object
    {
        private MaterialPropertyBlock m_Props = new MaterialPropertyBlock();
        private Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();
        private int tablesOwner;
        internal int rendererOwner; // instance id of the renderer whose own copy this is

        // Instantiate copies a material field by field; the copy takes its own tables before it first writes.
        private MaterialPropertyBlock props
        {
            get
            {
                if (tablesOwner != GetInstanceID())
                {
                    MaterialPropertyBlock p = new MaterialPropertyBlock();
                    p.CopyFrom(m_Props);
                    m_Props = p;
                    scales = new Dictionary<string, Vector2>(scales);
                    tablesOwner = GetInstanceID();
                }
                return m_Props;
            }
        }

        public Material(Shader shader)
        {
            name = shader != null ? shader.name : "";
            SetColor("_Color", Color.white);
        }

        public Material(Material source)
        {
            name = source.name;
            CopyPropertiesFromMaterial(source);
        }

        public void CopyPropertiesFromMaterial(Material source)
        {
            props.CopyFrom(source.m_Props);
            scales = new Dictionary<string, Vector2>(source.scales);
        }

        public void SetFloat(string name, float value) => props.SetFloat(name, value);
        public float GetFloat(string name) => m_Props.GetFloat(name);
        public void SetColor(string name, Color value) => props.SetColor(name, value);
        public Color GetColor(string name) => m_Props.GetColor(name);
        public void SetVector(string name, Vector4 value) => props.SetVector(name, value);
        public void SetTextureScale(string name, Vector2 value) { _ = props; scales[name] = value; }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class RenderTexture : Texture
    {
        public int depth { get; set; }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
    }

    public sealed class Sprite : Object
    {
    }

    public static class Graphics
    {
        // Host side: the material of the last blit and the number of blits so far.
        public static Material LastBlitMaterial { get; private set; }
        public static int BlitCount { get; private set; }

        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1)
        {
            // source and pass are ignored and dest is left unchanged here, while Unity draws
            // source into dest through the material.
            LastBlitMaterial = mat;
            BlitCount++;
        }

        internal static void Reset() { LastBlitMaterial = null; BlitCount = 0; }
    }

    // Puts the static rendering state of these stand-ins back to its start (for the host's reset between tests).
    internal static class RenderState
    {
        internal static void Reset() { Graphics.Reset(); RenderSettings.Reset(); GUI.Reset(); Gizmos.color = Color.white; }
    }

    public sealed class RenderSettings
    {
        public static Color ambientLight { get; set; }

        static RenderSettings() { Reset(); }

        internal static void Reset()
        {
            ambientLight = new Color(0.212f, 0.227f, 0.259f, 1f);
        }
    }

    public sealed class Mesh : Object
    {
        private Vector3[] m_Vertices = new Vector3[0];
        private Vector3[] m_Normals = new Vector3[0];
        private Color[] m_Colors = new Color[0];
        private Dictionary<int, Vector2[]> m_Uvs = new Dictionary<int, Vector2[]>();
        private List<int[]> m_Submeshes = new List<int[]> { new int[0] };

        public Bounds bounds { get; set; }
        public int vertexCount => m_Vertices.Length;
        public int subMeshCount
        {
            get { return m_Submeshes.Count; }
            set
            {
                List<int[]> s = new List<int[]>(m_Submeshes);
                while (s.Count < value) s.Add(new int[0]);
                if (value >= 1) s.RemoveRange(value, s.Count - value);
                m_Submeshes = s;
            }
        }

        public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = (Vector3[])value.Clone(); } }
        public Vector3[] normals { get { return (Vector3[])m_Normals.Clone(); } set { m_Normals = (Vector3[])value.Clone(); } }
        public Color[] colors { get { return (Color[])m_Colors.Clone(); } set { m_Colors = (Color[])value.Clone(); } }
        public Vector2[] uv { get { return getUvs(0); } set { setUvs(0, value); } }
        public int[] triangles
        {
            get { List<int> all = new List<int>(); foreach (int[] s in m_Submeshes) all.AddRange(s); return all.ToArray(); }
            set { m_Submeshes = new List<int[]> { (int[])value.Clone() }; RecalculateBounds(); }
        }

        // Tables are replaced, never changed in place: Instantiate's field-by-field copy shares them.
        private void setUvs(int channel, Vector2[] uvs) { m_Uvs = new Dictionary<int, Vector2[]>(m_Uvs) { [channel] = (Vector2[])uvs.Clone() }; }
        private Vector2[] getUvs(int channel) => m_Uvs.TryGetValue(channel, out Vector2[] a) ? (Vector2[])a.Clone() : new Vector2[0];

        public void Clear()
        {
            m_Vertices = new Vector3[0];
            m_Normals = new Vector3[0];
            m_Colors = new Color[0];
            m_Uvs = new Dictionary<int, Vector2[]>();
            m_Submeshes = new List<int[]> { new int[0] };
            bounds = default(Bounds);
        }

        public void SetVertices(List<Vector3> inVertices) { m_Vertices = inVertices.ToArray(); }
        public void SetNormals(List<Vector3> inNormals) { m_Normals = inNormals.ToArray(); }
        public void SetColors(List<Color> inColors) { m_Colors = inColors.ToArray(); }
        public void SetUVs(int channel, List<Vector2> uvs) => setUvs(channel, uvs.ToArray());
        public void SetTriangles(List<int> triangles, int submesh, bool calculateBounds = true) => SetTriangles(triangles.ToArray(), submesh, calculateBounds);
        public void SetTriangles(int[] triangles, int submesh, bool calculateBounds = true)
        {
            // An index past the last submesh grows subMeshCount here, while Unity logs an error
            // and leaves the mesh as it was.
            if (submesh >= subMeshCount) subMeshCount = submesh + 1;
            m_Submeshes = new List<int[]>(m_Submeshes) { [submesh] = (int[])triangles.Clone() };
            if (calculateBounds) RecalculateBounds();
        }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { bounds = default(Bounds); return; }
            Bounds b = new Bounds(m_Vertices[0], Vector3.zero);
            foreach (Vector3 v in m_Vertices) b.Encapsulate(v);
            bounds = b;
        }

        internal void CopyFrom(Mesh other)
        {
            Clear();
            if (other == null) return;
            m_Vertices = other.vertices;
            m_Normals = other.normals;
            m_Colors = other.colors;
            m_Uvs = new Dictionary<int, Vector2[]>(other.m_Uvs);
            m_Submeshes = new List<int[]>();
            foreach (int[] s in other.m_Submeshes) m_Submeshes.Add((int[])s.Clone());
            bounds = other.bounds;
        }
    }

    public sealed class MeshFilter : Component
    {
        private Mesh instance;

        public Mesh sharedMesh { get; set; }

        // Like the engine: reading mesh gives this filter its own copy of the shared mesh; setting it assigns it.
        public Mesh mesh
        {
            get
            {
                if (instance == null || sharedMesh != instance)
                {
                    instance = new Mesh { name = sharedMesh != null ? sharedMesh.name + " Instance" : "" };
                    instance.CopyFrom(sharedMesh);
                    sharedMesh = instance;
                }
                return instance;
            }
            set { sharedMesh = value; instance = value; }
        }
    }

    public class Renderer : Component
    {
        private Material[] shared = new Material[0];
        private MaterialPropertyBlock block = new MaterialPropertyBlock();

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get { return shared.Length > 0 ? shared[0] : null; }
            set { Material[] m = shared.Length > 0 ? (Material[])shared.Clone() : new Material[1]; m[0] = value; shared = m; }
        }

        public Material[] sharedMaterials { get { return (Material[])shared.Clone(); } set { shared = (Material[])value.Clone(); } }

        // Like the engine: the first read gives this renderer its own copy of each shared material, used from then on.
        public Material material
        {
            get { return shared.Length > 0 ? instantiate()[0] : null; }
            set { sharedMaterial = value; }
        }

        public Material[] materials { get { return (Material[])instantiate().Clone(); } set { sharedMaterials = value; } }

        private Material[] instantiate()
        {
            Material[] m = (Material[])shared.Clone();
            for (int i = 0; i < m.Length; i++)
            {
                if (m[i] == null || m[i].rendererOwner == GetInstanceID()) continue;
                m[i] = new Material(m[i]) { name = m[i].name + " (Instance)", rendererOwner = GetInstanceID() };
            }
            shared = m;
            return m;
        }

        public void GetPropertyBlock(MaterialPropertyBlock properties) => properties.CopyFrom(block);
        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            MaterialPropertyBlock b = new MaterialPropertyBlock();
            if (properties != null) b.CopyFrom(properties);
            block = b;
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }

        // No skinning here: the baked mesh is the shared mesh as it stands.
        public void BakeMesh(Mesh mesh) => mesh.CopyFrom(sharedMesh);
    }

    public sealed class ParticleSystemRenderer : Renderer { }

    public sealed class LineRenderer : Renderer
    {
        private Vector3[] positions = { Vector3.zero, Vector3.forward };

        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= positions.Length) { Debug.LogError("LineRenderer.SetPosition index out of bounds!"); return; }
            Vector3[] p = (Vector3[])positions.Clone();
            p[index] = position;
            positions = p;
        }
        public Vector3 GetPosition(int index) => positions[index];
    }
}
