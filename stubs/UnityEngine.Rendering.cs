// Stand-in for the Unity engine's rendering types (UnityEngine: Camera, Renderer family, Material, Shader,
// Mesh, MeshFilter, Texture, Sprite, ParticleSystem, Light, RenderSettings, Font; UnityEngine.Rendering:
// ShadowCastingMode), written for this build. Nothing is drawn: components keep the values set on them;
// Camera does the real perspective/orthographic math with its transform, and a ParticleSystem keeps its
// play state on game time.
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off = 0,
        On = 1,
        TwoSided = 2,
        ShadowsOnly = 3
    }
}

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private float m_FieldOfView = 60f;
        private float m_NearClipPlane = 0.3f;
        private float m_FarClipPlane = 1000f;
        private bool m_Orthographic;
        private float m_OrthographicSize = 5f;
        private Color m_BackgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
        // 0 means "follow the screen", as Unity does until aspect is set.
        private float m_Aspect;

        // The first enabled camera on an active object tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (var cam in Object.FindObjectsOfType<Camera>())
                {
                    if (cam.enabled && cam.gameObject.activeInHierarchy && cam.CompareTag("MainCamera")) return cam;
                }
                return null;
            }
        }

        public float fieldOfView { get => m_FieldOfView; set => m_FieldOfView = value; }
        public float nearClipPlane { get => m_NearClipPlane; set => m_NearClipPlane = value; }
        public float farClipPlane { get => m_FarClipPlane; set => m_FarClipPlane = value; }
        public bool orthographic { get => m_Orthographic; set => m_Orthographic = value; }
        public float orthographicSize { get => m_OrthographicSize; set => m_OrthographicSize = value; }
        public Color backgroundColor { get => m_BackgroundColor; set => m_BackgroundColor = value; }
        public float aspect { get => m_Aspect > 0f ? m_Aspect : (float)pixelWidth / pixelHeight; set => m_Aspect = value; }
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;

        // Half the view height at the given depth along the camera's forward (+Z).
        private float HalfHeight(float depth) =>
            m_Orthographic ? m_OrthographicSize : (float)Math.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad) * depth;

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var t = transform;
            var local = Quaternion.Inverse(t.rotation) * (position - t.position);
            float h = HalfHeight(local.z);
            return new Vector3(0.5f + local.x / (2f * h * aspect), 0.5f + local.y / (2f * h), local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            var t = transform;
            float h = HalfHeight(position.z);
            var local = new Vector3((position.x - 0.5f) * 2f * h * aspect, (position.y - 0.5f) * 2f * h, position.z);
            return t.position + t.rotation * local;
        }

        public Vector3 ViewportToScreenPoint(Vector3 position) => new Vector3(position.x * pixelWidth, position.y * pixelHeight, position.z);
        public Vector3 ScreenToViewportPoint(Vector3 position) => new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z);
        public Vector3 WorldToScreenPoint(Vector3 position) => ViewportToScreenPoint(WorldToViewportPoint(position));
        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));

        // Starts on the near plane, as Unity's rays do.
        public Ray ViewportPointToRay(Vector3 position)
        {
            var origin = ViewportToWorldPoint(new Vector3(position.x, position.y, m_NearClipPlane));
            var dir = m_Orthographic ? transform.forward : origin - transform.position;
            return new Ray(origin, dir);
        }

        public Ray ScreenPointToRay(Vector3 position) => ViewportPointToRay(ScreenToViewportPoint(position));
    }

    public class Renderer : Component
    {
        private bool m_Enabled = true;
        private Material[] m_Materials = new Material[0];
        private ShadowCastingMode m_ShadowCastingMode = ShadowCastingMode.On;
        private bool m_ReceiveShadows = true;
        private string m_SortingLayerName = "Default";
        private int m_SortingOrder;
        // The per-renderer copies made by material/materials, slot by slot.
        [NonSerialized] private Material[] m_Owned;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public ShadowCastingMode shadowCastingMode { get => m_ShadowCastingMode; set => m_ShadowCastingMode = value; }
        public bool receiveShadows { get => m_ReceiveShadows; set => m_ReceiveShadows = value; }
        public string sortingLayerName { get => m_SortingLayerName; set => m_SortingLayerName = value; }
        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }

        // Arrays are replaced, never written in place, so copies made by Instantiate stay apart.
        public Material sharedMaterial
        {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set
            {
                var arr = new Material[Math.Max(1, m_Materials.Length)];
                Array.Copy(m_Materials, arr, m_Materials.Length);
                arr[0] = value;
                m_Materials = arr;
            }
        }

        public Material[] sharedMaterials
        {
            get => (Material[])m_Materials.Clone();
            set => m_Materials = value != null ? (Material[])value.Clone() : new Material[0];
        }

        // Reading material(s) gives this renderer its own copies the first time, like Unity.
        public Material material { get => Instanced()[0]; set => sharedMaterial = value; }

        public Material[] materials { get => (Material[])Instanced().Clone(); set => sharedMaterials = value; }

        private Material[] Instanced()
        {
            var arr = m_Materials.Length > 0 ? (Material[])m_Materials.Clone() : new Material[1];
            var owned = new Material[arr.Length];
            if (m_Owned != null) Array.Copy(m_Owned, owned, Math.Min(m_Owned.Length, owned.Length));
            for (int i = 0; i < arr.Length; i++)
            {
                if (arr[i] == null)
                {
                    arr[i] = new Material(Shader.Find("Standard")) { name = "Default-Material (Instance)" };
                    owned[i] = arr[i];
                }
                else if (!ReferenceEquals(owned[i], arr[i]))
                {
                    arr[i] = new Material(arr[i]) { name = arr[i].name + " (Instance)" };
                    owned[i] = arr[i];
                }
            }
            m_Owned = owned;
            m_Materials = arr;
            return arr;
        }

        public Bounds bounds
        {
            get
            {
                var t = transform;
                if (!LocalBounds(out var local)) return new Bounds(t.position, Vector3.zero);
                var world = new Bounds(t.TransformPoint(local.min), Vector3.zero);
                for (int i = 1; i < 8; i++)
                {
                    var corner = new Vector3((i & 1) != 0 ? local.max.x : local.min.x, (i & 2) != 0 ? local.max.y : local.min.y, (i & 4) != 0 ? local.max.z : local.min.z);
                    world.Encapsulate(t.TransformPoint(corner));
                }
                return world;
            }
        }

        internal virtual bool LocalBounds(out Bounds local)
        {
            var filter = GetComponent<MeshFilter>();
            var mesh = filter != null ? filter.sharedMesh : null;
            local = mesh != null ? mesh.bounds : default;
            return mesh != null;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        private Sprite m_Sprite;
        private Color m_Color = Color.white;
        private bool m_FlipX;
        private bool m_FlipY;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Color color { get => m_Color; set => m_Color = value; }
        public bool flipX { get => m_FlipX; set => m_FlipX = value; }
        public bool flipY { get => m_FlipY; set => m_FlipY = value; }

        internal override bool LocalBounds(out Bounds local)
        {
            local = m_Sprite != null ? m_Sprite.bounds : default;
            return m_Sprite != null;
        }
    }

    public class TrailRenderer : Renderer
    {
        private float m_Time = 5f;
        private bool m_Emitting = true;
        private float m_StartWidth = 1f;
        private float m_EndWidth = 1f;
        private Color m_StartColor = Color.white;
        private Color m_EndColor = Color.white;

        public float time { get => m_Time; set => m_Time = value; }
        public bool emitting { get => m_Emitting; set => m_Emitting = value; }
        public float startWidth { get => m_StartWidth; set => m_StartWidth = value; }
        public float endWidth { get => m_EndWidth; set => m_EndWidth = value; }
        public Color startColor { get => m_StartColor; set => m_StartColor = value; }
        public Color endColor { get => m_EndColor; set => m_EndColor = value; }

        // Removes the trail's points; no points are recorded here, as nothing is drawn.
        public void Clear()
        {
        }
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        private Shader()
        {
        }

        // Every shader name is known here; the same name gives the same Shader.
        public static Shader Find(string name)
        {
            // Unity's Shader.Find gives null for a name it cannot find. Here any name, even one of
            // no real shader, gets a new Shader, which is kept and handed back on each later call.
            if (!shaders.TryGetValue(name, out var shader) || shader == null)
            {
                shaders[name] = shader = new Shader { name = name };
            }
            return shader;
        }
    }

    public class Material : Object
    {
        private Shader m_Shader;
        private int m_RenderQueue = 2000;
        private Dictionary<string, Color> m_Colors = new Dictionary<string, Color> { ["_Color"] = Color.white };
        private Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
        private Dictionary<string, float> m_Floats = new Dictionary<string, float>();

        public Material(Shader shader)
        {
            m_Shader = shader;
            name = shader != null ? shader.name : "";
        }

        public Material(Material source)
        {
            m_Shader = source.m_Shader;
            m_RenderQueue = source.m_RenderQueue;
            m_Colors = new Dictionary<string, Color>(source.m_Colors);
            m_Textures = new Dictionary<string, Texture>(source.m_Textures);
            m_Floats = new Dictionary<string, float>(source.m_Floats);
            name = source.name;
        }

        public Shader shader { get => m_Shader; set => m_Shader = value; }
        public int renderQueue { get => m_RenderQueue; set => m_RenderQueue = value; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }

        public void SetColor(string name, Color value) => m_Colors[name] = value;
        public Color GetColor(string name) => m_Colors.TryGetValue(name, out var c) ? c : default;
        public void SetTexture(string name, Texture value) => m_Textures[name] = value;
        public Texture GetTexture(string name) => m_Textures.TryGetValue(name, out var t) ? t : null;
        public void SetFloat(string name, float value) => m_Floats[name] = value;
        public float GetFloat(string name) => m_Floats.TryGetValue(name, out var f) ? f : 0f;
    }

    public class Texture : Object
    {
        private int m_Width;
        private int m_Height;

        protected Texture()
        {
        }

        protected Texture(int width, int height)
        {
            m_Width = width;
            m_Height = height;
        }

        public virtual int width => m_Width;
        public virtual int height => m_Height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) : base(width, height)
        {
        }
    }

    public class Sprite : Object
    {
        private Texture2D m_Texture;
        private Rect m_Rect;
        private Vector2 m_Pivot;
        private float m_PixelsPerUnit = 100f;

        private Sprite()
        {
        }

        // pivot is normalised (0..1) within rect, as in Unity.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
            new Sprite { m_Texture = texture, m_Rect = rect, m_Pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), m_PixelsPerUnit = pixelsPerUnit };

        public Texture2D texture => m_Texture;
        public Rect rect => m_Rect;
        public Vector2 pivot => m_Pivot;
        public float pixelsPerUnit => m_PixelsPerUnit;

        public Bounds bounds
        {
            get
            {
                var size = new Vector3(m_Rect.width / m_PixelsPerUnit, m_Rect.height / m_PixelsPerUnit, 0f);
                var center = new Vector3((m_Rect.width * 0.5f - m_Pivot.x) / m_PixelsPerUnit, (m_Rect.height * 0.5f - m_Pivot.y) / m_PixelsPerUnit, 0f);
                return new Bounds(center, size);
            }
        }
    }

    public class Mesh : Object
    {
        private Vector3[] m_Vertices = new Vector3[0];
        private Vector3[] m_Normals = new Vector3[0];
        private Vector2[] m_Uv = new Vector2[0];
        private Color[] m_Colors = new Color[0];
        private List<int[]> m_SubMeshes = new List<int[]> { new int[0] };
        private Bounds m_Bounds;

        public Mesh()
        {
        }

        internal Mesh Copy() => new Mesh
        {
            name = name,
            m_Vertices = m_Vertices,
            m_Normals = m_Normals,
            m_Uv = m_Uv,
            m_Colors = m_Colors,
            m_SubMeshes = new List<int[]>(m_SubMeshes),
            m_Bounds = m_Bounds
        };

        public int vertexCount => m_Vertices.Length;
        public Bounds bounds { get => m_Bounds; set => m_Bounds = value; }
        public Vector3[] vertices { get => (Vector3[])m_Vertices.Clone(); set => m_Vertices = Copy(value); }
        public Vector3[] normals { get => (Vector3[])m_Normals.Clone(); set => m_Normals = Copy(value); }
        public Vector2[] uv { get => (Vector2[])m_Uv.Clone(); set => m_Uv = Copy(value); }
        public Color[] colors { get => (Color[])m_Colors.Clone(); set => m_Colors = Copy(value); }

        // All submeshes' triangles in order; setting makes a single submesh and recalculates the bounds.
        public int[] triangles
        {
            get
            {
                var all = new List<int>();
                foreach (var sub in m_SubMeshes) all.AddRange(sub);
                return all.ToArray();
            }
            set
            {
                // Unity refuses, with an error, a triangle array whose indices point past the
                // vertex array. This stub keeps any index as it is.
                m_SubMeshes = new List<int[]> { Copy(value) };
                RecalculateBounds();
            }
        }

        public int subMeshCount
        {
            get => m_SubMeshes.Count;
            set
            {
                var subs = new List<int[]>();
                for (int i = 0; i < Math.Max(0, value); i++) subs.Add(i < m_SubMeshes.Count ? m_SubMeshes[i] : new int[0]);
                m_SubMeshes = subs;
            }
        }

        private static T[] Copy<T>(T[] source) => source != null ? (T[])source.Clone() : new T[0];

        public void SetVertices(List<Vector3> inVertices) => m_Vertices = inVertices.ToArray();

        // Only channel 0 (uv) is kept, the one read back through uv.
        public void SetUVs(int channel, List<Vector2> uvs)
        {
            // Unity also keeps channels 1 to 7, which are read back through uv2 and up. Here a
            // call for any channel but 0 is dropped without a word.
            if (channel == 0) m_Uv = uvs.ToArray();
        }

        public void SetTriangles(List<int> triangles, int submesh, bool calculateBounds = true) => SetTriangles(triangles.ToArray(), submesh, calculateBounds);

        public void SetTriangles(int[] triangles, int submesh, bool calculateBounds = true)
        {
            if (submesh < 0 || submesh >= m_SubMeshes.Count) throw new ArgumentOutOfRangeException(nameof(submesh));
            var subs = new List<int[]>(m_SubMeshes);
            subs[submesh] = Copy(triangles);
            m_SubMeshes = subs;
            if (calculateBounds) RecalculateBounds();
        }

        public void Clear()
        {
            m_Vertices = new Vector3[0];
            m_Normals = new Vector3[0];
            m_Uv = new Vector2[0];
            m_Colors = new Color[0];
            m_SubMeshes = new List<int[]> { new int[0] };
            m_Bounds = default;
        }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0)
            {
                m_Bounds = default;
                return;
            }
            var b = new Bounds(m_Vertices[0], Vector3.zero);
            foreach (var v in m_Vertices) b.Encapsulate(v);
            m_Bounds = b;
        }

        // Sum of the face normals around each vertex (clockwise winding faces the viewer, as in Unity).
        public void RecalculateNormals()
        {
            var n = new Vector3[m_Vertices.Length];
            foreach (var sub in m_SubMeshes)
            {
                for (int i = 0; i + 2 < sub.Length; i += 3)
                {
                    int a = sub[i], b = sub[i + 1], c = sub[i + 2];
                    var face = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
                    n[a] += face;
                    n[b] += face;
                    n[c] += face;
                }
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            m_Normals = n;
        }
    }

    public class MeshFilter : Component
    {
        private Mesh m_Mesh;
        // The mesh this filter owns (made by reading mesh, or assigned through mesh).
        [NonSerialized] private Mesh m_Owned;

        public Mesh sharedMesh { get => m_Mesh; set => m_Mesh = value; }

        // Reading mesh gives this filter its own copy of a shared mesh (or a new mesh), like Unity.
        public Mesh mesh
        {
            get
            {
                if (m_Mesh == null)
                {
                    m_Mesh = m_Owned = new Mesh();
                }
                else if (!ReferenceEquals(m_Mesh, m_Owned))
                {
                    var copy = m_Mesh.Copy();
                    copy.name = m_Mesh.name + " Instance";
                    m_Mesh = m_Owned = copy;
                }
                return m_Mesh;
            }
            set
            {
                m_Mesh = value;
                m_Owned = value;
            }
        }
    }

    public enum ParticleSystemCurveMode
    {
        Constant = 0,
        Curve = 1,
        TwoCurves = 2,
        TwoConstants = 3
    }

    public enum ParticleSystemGradientMode
    {
        Color = 0,
        Gradient = 1,
        TwoColors = 2,
        TwoGradients = 3,
        RandomColor = 4
    }

    public class ParticleSystem : Component
    {
        private float m_Duration = 5f;
        private bool m_Loop = true;
        private MinMaxGradient m_StartColor = new MinMaxGradient(Color.white);
        private MinMaxCurve m_StartSize = new MinMaxCurve(1f);
        private MinMaxCurve m_StartSpeed = new MinMaxCurve(5f);
        private MinMaxCurve m_StartLifetime = new MinMaxCurve(5f);
        private float m_SimulationSpeed = 1f;
        private float m_ShapeRadius = 1f;

        // Play state on scaled game time (Time.time).
        [NonSerialized] private bool playing;
        [NonSerialized] private bool paused;
        [NonSerialized] private float startTime;
        [NonSerialized] private float pausedElapsed;
        [NonSerialized] private int emitted;
        [NonSerialized] private float emittedAt;

        public struct MinMaxCurve
        {
            private ParticleSystemCurveMode m_Mode;
            private float m_ConstantMin;
            private float m_ConstantMax;

            public MinMaxCurve(float constant)
            {
                m_Mode = ParticleSystemCurveMode.Constant;
                m_ConstantMin = 0f;
                m_ConstantMax = constant;
            }

            public MinMaxCurve(float min, float max)
            {
                m_Mode = ParticleSystemCurveMode.TwoConstants;
                m_ConstantMin = min;
                m_ConstantMax = max;
            }

            public ParticleSystemCurveMode mode { get => m_Mode; set => m_Mode = value; }
            public float constant { get => m_ConstantMax; set => m_ConstantMax = value; }
            public float constantMin { get => m_ConstantMin; set => m_ConstantMin = value; }
            public float constantMax { get => m_ConstantMax; set => m_ConstantMax = value; }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public struct MinMaxGradient
        {
            private ParticleSystemGradientMode m_Mode;
            private Color m_ColorMin;
            private Color m_ColorMax;
            private Gradient m_Gradient;

            public MinMaxGradient(Color color)
            {
                m_Mode = ParticleSystemGradientMode.Color;
                m_ColorMin = default;
                m_ColorMax = color;
                m_Gradient = null;
            }

            public MinMaxGradient(Gradient gradient)
            {
                m_Mode = ParticleSystemGradientMode.Gradient;
                m_ColorMin = default;
                m_ColorMax = default;
                m_Gradient = gradient;
            }

            public ParticleSystemGradientMode mode { get => m_Mode; set => m_Mode = value; }
            public Color color { get => m_ColorMax; set => m_ColorMax = value; }
            public Color colorMin { get => m_ColorMin; set => m_ColorMin = value; }
            public Color colorMax { get => m_ColorMax; set => m_ColorMax = value; }
            public Gradient gradient { get => m_Gradient; set => m_Gradient = value; }

            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
            public static implicit operator MinMaxGradient(Gradient gradient) => new MinMaxGradient(gradient);
        }

        // A handle onto the system's values, like Unity's module structs.
        public struct MainModule
        {
            private readonly ParticleSystem m_System;

            internal MainModule(ParticleSystem system) { m_System = system; }

            public float duration { get => m_System.m_Duration; set => m_System.m_Duration = value; }
            public bool loop { get => m_System.m_Loop; set => m_System.m_Loop = value; }
            public MinMaxGradient startColor { get => m_System.m_StartColor; set => m_System.m_StartColor = value; }
            public MinMaxCurve startSize { get => m_System.m_StartSize; set => m_System.m_StartSize = value; }
            public MinMaxCurve startSpeed { get => m_System.m_StartSpeed; set => m_System.m_StartSpeed = value; }
            public MinMaxCurve startLifetime { get => m_System.m_StartLifetime; set => m_System.m_StartLifetime = value; }
            public float simulationSpeed { get => m_System.m_SimulationSpeed; set => m_System.m_SimulationSpeed = value; }
        }

        public struct ShapeModule
        {
            private readonly ParticleSystem m_System;

            internal ShapeModule(ParticleSystem system) { m_System = system; }

            public float radius { get => m_System.m_ShapeRadius; set => m_System.m_ShapeRadius = value; }
        }

        public MainModule main => new MainModule(this);
        public ShapeModule shape => new ShapeModule(this);

        private float Lifetime => Math.Max(m_StartLifetime.constantMin, m_StartLifetime.constantMax);

        private float Elapsed => paused ? pausedElapsed : (Time.time - startTime) * m_SimulationSpeed;

        // A looping system plays until stopped; a one-shot until its duration and its last particles' life pass.
        public bool isPlaying => playing && !paused && (m_Loop || Elapsed < m_Duration + Lifetime);

        public float time
        {
            get
            {
                if (!playing) return 0f;
                float e = Elapsed;
                return m_Loop ? (m_Duration > 0f ? e % m_Duration : 0f) : Math.Min(e, m_Duration);
            }
        }

        // Particles made by Emit that are still alive.
        public int particleCount => emitted > 0 && (Time.time - emittedAt) * m_SimulationSpeed < Lifetime ? emitted : 0;

        private IEnumerable<ParticleSystem> Systems(bool withChildren) =>
            withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };

        public void Play(bool withChildren = true)
        {
            foreach (var ps in Systems(withChildren))
            {
                if (ps.paused)
                {
                    ps.paused = false;
                    ps.startTime = Time.time - ps.pausedElapsed / Math.Max(1e-6f, ps.m_SimulationSpeed);
                }
                else if (!ps.isPlaying)
                {
                    ps.playing = true;
                    ps.startTime = Time.time;
                }
            }
        }

        public void Stop(bool withChildren = true)
        {
            foreach (var ps in Systems(withChildren))
            {
                ps.playing = false;
                ps.paused = false;
            }
        }

        public void Pause(bool withChildren = true)
        {
            foreach (var ps in Systems(withChildren))
            {
                if (!ps.isPlaying) continue;
                ps.pausedElapsed = ps.Elapsed;
                ps.paused = true;
            }
        }

        public void Clear(bool withChildren = true)
        {
            foreach (var ps in Systems(withChildren)) ps.emitted = 0;
        }

        // Emits count particles at once; they live for the start lifetime.
        public void Emit(int count)
        {
            // Unity gives every particle its own clock. Here all live particles share one emit
            // time, so a later Emit restarts the lifetime of the earlier ones too. For example,
            // with a 5 s lifetime, 3 particles at t=0 and 2 more at t=4 all count until t=9.
            emitted = particleCount + count;
            emittedAt = Time.time;
        }
    }

    public enum LightType
    {
        Spot = 0,
        Directional = 1,
        Point = 2,
        Area = 3
    }

    public enum LightShadows
    {
        None = 0,
        Hard = 1,
        Soft = 2
    }

    public class Light : Behaviour
    {
        private LightType m_Type = LightType.Point;
        private Color m_Color = Color.white;
        private float m_Intensity = 1f;
        private LightShadows m_Shadows = LightShadows.None;

        public LightType type { get => m_Type; set => m_Type = value; }
        public Color color { get => m_Color; set => m_Color = value; }
        public float intensity { get => m_Intensity; set => m_Intensity = value; }
        public LightShadows shadows { get => m_Shadows; set => m_Shadows = value; }
    }

    public static class RenderSettings
    {
        public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f, 1f);
    }

    public class Font : Object
    {
        public Font()
        {
        }

        public Font(string name)
        {
            this.name = name;
        }
    }
}
