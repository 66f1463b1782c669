// Stand-in for Unity's cameras and rendering objects. Nothing is drawn: a camera projects points
// and rays with its field of view, renderers have bounds, materials keep their properties.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f, farClipPlane = 1000f;
        public float fov { get { return fieldOfView; } set { fieldOfView = value; } }
        /// <summary>
        /// This is always the screen's ratio and read-only here, unlike Unity, where aspect can be
        /// set.
        /// </summary>
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        public static Camera main
        {
            get
            {
                foreach (Camera c in Engine.Live<Camera>()) if (c.enabledField && c.tag == "MainCamera") return c;
                return null;
            }
        }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float tanHalf = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float z = Mathf.Abs(l.z) < 1e-5f ? 1e-5f : l.z;
            return new Vector3(0.5f + l.x / (z * tanHalf * aspect) * 0.5f, 0.5f + l.y / (z * tanHalf) * 0.5f, l.z);
        }

        public Ray ViewportPointToRay(Vector3 v)
        {
            float tanHalf = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            Vector3 dir = new Vector3((v.x - 0.5f) * 2f * tanHalf * aspect, (v.y - 0.5f) * 2f * tanHalf, 1f);
            return new Ray(transform.position + transform.rotation * (dir * nearClipPlane), transform.rotation * dir);
        }

        public Ray ScreenPointToRay(Vector3 p) { return ViewportPointToRay(new Vector3(p.x / Screen.width, p.y / Screen.height, 0f)); }
    }

    public class Shader : Object
    {
        static int lod = int.MaxValue;
        /// <summary>
        /// Setting the value also writes a log line, which Unity does not do.
        /// </summary>
        public static int globalMaximumLOD { get { return lod; } set { lod = value; Debug.Log("Shader LOD " + value); } }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Vector2 mainTextureOffset;

        public Material(string name) { this.name = name; }
        public Material(Material source)
        {
            name = source.name;
            floats = new Dictionary<string, float>(source.floats);
            colors = new Dictionary<string, Color>(source.colors);
            mainTextureOffset = source.mainTextureOffset;
        }

        public Color color { get { return colors.TryGetValue("_Color", out Color c) ? c : Color.white; } set { SetColor("_Color", value); } }
        public void SetFloat(string property, float value) { floats[property] = value; }
        public float GetFloat(string property) { return floats.TryGetValue(property, out float f) ? f : 0f; }
        public void SetColor(string property, Color value) { colors[property] = value; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        [System.NonSerialized] Material instance;
        /// <summary>Size of the drawn mesh in the object's own units.</summary>
        public Vector3 size = Vector3.one;

        /// <summary>As in Unity, the first read gives this renderer its own copy of the shared material.</summary>
        public Material material
        {
            get
            {
                if (instance == null || instance != sharedMaterial)
                {
                    // The copy keeps the source's name, unlike Unity, which appends (Instance) to
                    // it.
                    instance = new Material(sharedMaterial ?? new Material("Default"));
                    sharedMaterial = instance;
                }
                return instance;
            }
            set { sharedMaterial = instance = value; }
        }

        public Bounds bounds
        {
            get
            {
                Vector3 s = Vector3.Scale(transform.lossyScale, size);
                // The box is centred on the transform position with rotation ignored, unlike
                // Unity, whose bounds enclose the rotated mesh in world space.
                return new Bounds(transform.position, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        public Vector3[] positions = new Vector3[0];
        public void SetVertexCount(int count) { System.Array.Resize(ref positions, count); }
        public void SetPosition(int index, Vector3 p) { positions[index] = p; }
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
        public Color color = Color.white;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public static class RenderSettings
    {
        public static Material skybox = new Material("Skybox");
        public static Color fogColor, ambientLight;
        public static float fogStartDistance, fogEndDistance = 300f;
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class Font : Object
    {
        public Font(string name) { this.name = name; }
    }

    public class TextAsset : Object
    {
        public readonly string text;
        public TextAsset(string name, string text) { this.name = name; this.text = text; }
    }
}
