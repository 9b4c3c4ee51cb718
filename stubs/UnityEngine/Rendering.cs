// Stand-in for the Unity engine's rendering types: cameras, materials, renderers, meshes, textures, gizmos, WWW.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
    public enum QualityLevel { Fastest, Fast, Simple, Good, Beautiful, Fantastic }
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class Camera : Behaviour
    {
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor = new Color(0.192f, 0.302f, 0.475f, 0f);
        public float farClipPlane = 1000f;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in Scene.Objects)
                {
                    if (go.tag != "MainCamera") continue;
                    Camera cam = go.GetComponent<Camera>();
                    if (cam != null && cam.enabled) return cam;
                }
                return null;
            }
        }
    }

    public static class RenderSettings
    {
        public static bool fog;
        public static Color fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
        public static float fogDensity = 0.01f, fogStartDistance = 0f, fogEndDistance = 300f;
    }

    public static class QualitySettings
    {
        // The engine's player keeps the level set at run time across starts, in its player preferences.
        const string PREFS_KEY = "UnityGraphicsQuality";

        public static QualityLevel currentLevel
        {
            get { return (QualityLevel)PlayerPrefs.GetInt(PREFS_KEY, (int)QualityLevel.Good); }
            set { PlayerPrefs.SetInt(PREFS_KEY, (int)value); }
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();

        /// <summary>
        /// Always true here, unlike Unity, where support depends on the graphics hardware.
        /// </summary>
        public bool isSupported { get { return true; } }

        /// <summary>
        /// Any name gives a shader here, created on the first request and cached, unlike Unity,
        /// which returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name)
        {
            Shader shader;
            if (!s_shaders.TryGetValue(name, out shader)) s_shaders[name] = shader = new Shader { name = name };
            return shader;
        }
    }

    public class Material : Object
    {
        Texture m_mainTexture;
        internal HashSet<string> m_textureProperties = new HashSet<string>();
        Dictionary<string, Vector2> m_textureScales = new Dictionary<string, Vector2>();

        public Shader shader;
        public Color color = Color.white;

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            color = source.color;
            m_mainTexture = source.m_mainTexture;
            m_textureProperties = new HashSet<string>(source.m_textureProperties);
            m_textureScales = new Dictionary<string, Vector2>(source.m_textureScales);
        }

        public Texture mainTexture
        {
            get { return m_mainTexture; }
            set { m_mainTexture = value; m_textureProperties.Add("_MainTex"); }
        }

        /// <summary>
        /// Here _Color always exists and a texture property exists only once it is set, unlike
        /// Unity, where the answer comes from the shader's declared properties.
        /// </summary>
        public bool HasProperty(string propertyName) { return propertyName == "_Color" || m_textureProperties.Contains(propertyName); }
        public void SetTextureScale(string propertyName, Vector2 scale) { m_textureScales[propertyName] = scale; }

        protected internal override Object CloneAsset() { return new Material(this); }
    }

    public class Renderer : Component
    {
        Material[] m_materials = new Material[0];
        bool m_ownsMaterials;

        public bool enabled = true;

        public Material sharedMaterial
        {
            get { return m_materials.Length > 0 ? m_materials[0] : null; }
            set
            {
                Material[] mats = m_materials.Length > 0 ? (Material[])m_materials.Clone() : new Material[1];
                mats[0] = value;
                sharedMaterials = mats;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_materials.Clone(); }
            set { m_materials = (Material[])value.Clone(); m_ownsMaterials = false; }
        }

        public Material material
        {
            get { Material[] mats = materials; return mats.Length > 0 ? mats[0] : null; }
            set { sharedMaterial = value; }
        }

        // The first read hands the renderer its own copies, so edits leave the shared materials alone.
        public Material[] materials
        {
            get
            {
                if (!m_ownsMaterials)
                {
                    Material[] own = new Material[m_materials.Length];
                    for (int i = 0; i < own.Length; i++)
                        if (m_materials[i] != null) own[i] = new Material(m_materials[i]) { name = m_materials[i].name + " (Instance)" };
                    m_materials = own;
                    m_ownsMaterials = true;
                }
                return (Material[])m_materials.Clone();
            }
            set { sharedMaterials = value; }
        }
    }

    public class MeshRenderer : Renderer { }
    public class ParticleRenderer : Renderer { }
    public class ParticleSystemRenderer : Renderer { }

    public class ParticleEmitter : Component
    {
        public float minEmission, maxEmission;
        public Vector3 localVelocity;
    }

    public class Light : Behaviour { }

    public class Terrain : Behaviour
    {
        public float heightmapPixelError = 5f, basemapDistance = 1000f;
    }

    public class Mesh : Object
    {
        Vector3[] m_vertices = new Vector3[0];
        int[] m_triangles = new int[0];

        public Vector3[] vertices { get { return (Vector3[])m_vertices.Clone(); } set { m_vertices = (Vector3[])value.Clone(); } }
        public int[] triangles { get { return (int[])m_triangles.Clone(); } set { m_triangles = (int[])value.Clone(); } }

        public void CombineMeshes(CombineInstance[] combine)
        {
            List<Vector3> verts = new List<Vector3>();
            List<int> tris = new List<int>();
            foreach (CombineInstance inst in combine)
            {
                if (inst.mesh == null) continue;
                int offset = verts.Count;
                foreach (Vector3 v in inst.mesh.m_vertices) verts.Add(inst.transform.MultiplyPoint(v));
                foreach (int t in inst.mesh.m_triangles) tris.Add(t + offset);
            }
            if (verts.Count > 65000)
            {
                Debug.LogError("Mesh.vertices is too large. A mesh may not have more than 65000 vertices.");
                return;
            }
            m_vertices = verts.ToArray();
            m_triangles = tris.ToArray();
        }

        // Bounds and normals are not kept by the stand-in; nothing to recompute.
        public void RecalculateBounds() { }
        public void RecalculateNormals() { }

        internal Mesh Copy() { return new Mesh { name = name + " Instance", m_vertices = m_vertices, m_triangles = m_triangles }; }
    }

    public class MeshFilter : Component
    {
        Mesh m_ownMesh;

        public Mesh sharedMesh;

        // The first read copies the shared mesh into this filter's own instance.
        public Mesh mesh
        {
            get
            {
                if (sharedMesh != null && !ReferenceEquals(sharedMesh, m_ownMesh)) sharedMesh = m_ownMesh = sharedMesh.Copy();
                return sharedMesh;
            }
            set { sharedMesh = m_ownMesh = value; }
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh;
        public Matrix4x4 transform;
    }

    public static class StaticBatchingUtility
    {
        /// <summary>
        /// Only prints the mesh count and combines nothing, unlike Unity, which merges the child
        /// meshes for static batching.
        /// </summary>
        public static void Combine(GameObject staticBatchRoot)
        {
            int count = staticBatchRoot.GetComponentsInChildren<MeshFilter>().Length;
            Host.Print("static batch: " + staticBatchRoot.name + " (" + count + " meshes)");
        }
    }

    public class Animation : Behaviour
    {
        bool m_playing;

        public WrapMode wrapMode;
        public bool isPlaying { get { return m_playing; } }

        /// <summary>
        /// Always returns true, and isPlaying never turns false again, unlike Unity, where Play
        /// returns false without a clip and playback ends when the clip finishes.
        /// </summary>
        public bool Play() { m_playing = true; return true; }
    }

    public static class Gizmos
    {
        public static Color color = Color.white;

        /// <summary>
        /// Prints a line instead of drawing, unlike Unity, which draws the gizmo in the scene view.
        /// </summary>
        public static void DrawSphere(Vector3 center, float radius)
        {
            Host.Print("gizmo: sphere " + center + " r=" + radius.ToString(CultureInfo.InvariantCulture) + " " + color);
        }

        public static void DrawRay(Vector3 from, Vector3 direction)
        {
            Host.Print("gizmo: ray " + from + " dir=" + direction + " " + color);
        }
    }

    // Loads its address at once: local files are read, anything else fails since there is no network.
    public class WWW
    {
        byte[] m_bytes;
        string m_name;

        public bool isDone { get { return true; } }
        public string error { get; private set; }

        public WWW(string url)
        {
            string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? new Uri(url).LocalPath : url.Contains("://") ? null : url;
            if (path == null)
            {
                Uri uri;
                error = "Could not resolve host: " + (Uri.TryCreate(url, UriKind.Absolute, out uri) ? uri.Host : url);
            }
            else if (!File.Exists(path)) error = "Couldn't open file " + path;
            else { m_bytes = File.ReadAllBytes(path); m_name = Path.GetFileNameWithoutExtension(path); }
        }

        // Data that is no PNG gives the engine's small 8x8 placeholder texture.
        public Texture2D texture
        {
            get
            {
                if (m_bytes == null) return null;
                return Texture2D.FromPng(m_bytes, m_name) ?? new Texture2D(8, 8) { name = m_name };
            }
        }
    }

    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        // Size from the PNG's IHDR chunk, or null when the data is no PNG.
        internal static Texture2D FromPng(byte[] data, string name)
        {
            byte[] sig = { 137, 80, 78, 71, 13, 10, 26, 10 };
            if (data.Length < 24) return null;
            for (int i = 0; i < 8; i++) if (data[i] != sig[i]) return null;
            return new Texture2D(BigEndian(data, 16), BigEndian(data, 20)) { name = name };
        }

        static int BigEndian(byte[] d, int i) { return d[i] << 24 | d[i + 1] << 16 | d[i + 2] << 8 | d[i + 3]; }
    }
}
