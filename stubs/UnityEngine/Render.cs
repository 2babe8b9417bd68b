// Stand-in for the Unity engine (UnityEngine renderers, materials, textures, camera, lightmaps, particles, animator):
// plain, written from the game's calls; no engine code. It keeps state and draws nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A shader is only a name here; every shader is supported.</summary>
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> byName = new Dictionary<string, Shader>();

        Shader() { }

        public bool isSupported { get { return true; } }

        /// <summary>One shader per name, made on first request.</summary>
        public static Shader Find(string name)
        {
            if (name == null) return null;
            Shader shader;
            if (!byName.TryGetValue(name, out shader) || shader == null)
            {
                shader = new Shader();
                shader.name = name;
                byName[name] = shader;
            }
            return shader;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        // The renderer that made this material as its own copy (Renderer.material / materials).
        internal Renderer instanceOwner;

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "";
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (var pair in source.colors) colors[pair.Key] = pair.Value;
            foreach (var pair in source.textures) textures[pair.Key] = pair.Value;
            foreach (var pair in source.offsets) offsets[pair.Key] = pair.Value;
        }

        public Shader shader { get; set; }

        /// <summary>The "_Color" property; white until set.</summary>
        public Color color
        {
            get
            {
                Color c;
                return colors.TryGetValue("_Color", out c) ? c : new Color(1f, 1f, 1f, 1f);
            }
            set { colors["_Color"] = value; }
        }

        public void SetTexture(string propertyName, Texture texture)
        {
            textures[propertyName] = texture;
        }

        public Texture GetTexture(string propertyName)
        {
            Texture t;
            return textures.TryGetValue(propertyName, out t) ? t : null;
        }

        public void SetTextureOffset(string propertyName, Vector2 offset)
        {
            offsets[propertyName] = offset;
        }

        public Vector2 GetTextureOffset(string propertyName)
        {
            Vector2 o;
            return offsets.TryGetValue(propertyName, out o) ? o : new Vector2(0f, 0f);
        }
    }

    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5
    }

    public class Texture : Object
    {
        public virtual int width { get { return 0; } }
        public virtual int height { get { return 0; } }
    }

    /// <summary>A texture with real pixels (kept as floats, row 0 at the bottom as in Unity).</summary>
    public class Texture2D : Texture
    {
        readonly int w, h;
        readonly Color[] pixels;
        readonly TextureFormat textureFormat;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            if (width < 0 || height < 0) throw new System.ArgumentException("Texture size must not be negative");
            w = width;
            h = height;
            textureFormat = format;
            pixels = new Color[w * h];
            Color start = HasAlpha ? new Color(0f, 0f, 0f, 0f) : new Color(0f, 0f, 0f, 1f);
            for (int i = 0; i < pixels.Length; i++) pixels[i] = start;
        }

        public override int width { get { return w; } }
        public override int height { get { return h; } }

        public TextureFormat format { get { return textureFormat; } }

        bool HasAlpha { get { return textureFormat != TextureFormat.RGB24; } }

        /// <summary>Coordinates outside the texture are clamped to its edge.</summary>
        public Color GetPixel(int x, int y)
        {
            if (w == 0 || h == 0) return new Color(0f, 0f, 0f, 0f);
            x = Mathf.Clamp(x, 0, w - 1);
            y = Mathf.Clamp(y, 0, h - 1);
            return pixels[y * w + x];
        }

        /// <summary>Pixels outside the texture are ignored. A format without alpha stores alpha 1.</summary>
        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= w || y >= h) return;
            if (!HasAlpha) color.a = 1f;
            pixels[y * w + x] = color;
        }

        /// <summary>Uploading to a graphics card: nothing to do here, the pixels are already in place.</summary>
        public void Apply() { }

        /// <summary>Reads the screen, which nothing draws on: the read block is black.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            int rw = Mathf.RoundToInt(source.width);
            int rh = Mathf.RoundToInt(source.height);
            for (int y = 0; y < rh; y++)
                for (int x = 0; x < rw; x++)
                    SetPixel(destX + x, destY + y, new Color(0f, 0f, 0f, 1f));
        }
    }

    public class Sprite : Object
    {
        Sprite() { }

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            var sprite = new Sprite();
            sprite.texture = texture;
            sprite.rect = rect;
            sprite.pivot = pivot;
            sprite.name = texture != null ? texture.name : "";
            return sprite;
        }
    }

    /// <summary>Renderers are plain components with their own enabled flag.</summary>
    public class Renderer : Component
    {
        Material[] sharedList = new Material[0];

        public bool enabled { get; set; } = true;

        public int lightmapIndex { get; set; } = -1;

        public Material sharedMaterial
        {
            get { return sharedList.Length > 0 ? sharedList[0] : null; }
            set
            {
                var list = sharedList.Length > 0 ? (Material[])sharedList.Clone() : new Material[1];
                list[0] = value;
                sharedList = list;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])sharedList.Clone(); }
            set { sharedList = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        /// <summary>The first material as this renderer's own copy (made on first read).</summary>
        public Material material
        {
            get
            {
                if (sharedList.Length == 0) return null;
                MakeOwnCopies();
                return sharedList[0];
            }
            set { sharedMaterial = value; }
        }

        /// <summary>Every material as this renderer's own copy (made on first read).</summary>
        public Material[] materials
        {
            get
            {
                MakeOwnCopies();
                return (Material[])sharedList.Clone();
            }
            set { sharedMaterials = value; }
        }

        void MakeOwnCopies()
        {
            Material[] list = null;
            for (int i = 0; i < sharedList.Length; i++)
            {
                Material m = sharedList[i];
                if (m == null || m.instanceOwner == this) continue;
                if (list == null) list = (Material[])sharedList.Clone();
                var copy = new Material(m);
                copy.name = m.name + " (Instance)";
                copy.instanceOwner = this;
                list[i] = copy;
            }
            // A new array, never a change in place: a copied renderer may share the old one.
            if (list != null) sharedList = list;
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];

        public int positionCount
        {
            get { return positions.Length; }
            set
            {
                var list = new Vector3[Mathf.Max(0, value)];
                System.Array.Copy(positions, list, Mathf.Min(positions.Length, list.Length));
                positions = list;
            }
        }

        public void SetVertexCount(int count)
        {
            positionCount = count;
        }

        /// <summary>An index outside the count is ignored.</summary>
        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= positions.Length) return;
            var list = (Vector3[])positions.Clone();
            list[index] = position;
            positions = list;
        }

        public Vector3 GetPosition(int index)
        {
            return positions[index];
        }
    }

    public class TrailRenderer : Renderer
    {
        /// <summary>How long the trail lasts, in seconds.</summary>
        public float time { get; set; } = 5f;
    }

    /// <summary>A perspective camera; it renders nothing but turns screen points into rays.</summary>
    public class Camera : Behaviour
    {
        static readonly List<Camera> live = new List<Camera>();

        public Camera()
        {
            live.Add(this);
        }

        /// <summary>Vertical field of view in degrees.</summary>
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;

        /// <summary>Width over height of the screen.</summary>
        public float aspect
        {
            get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; }
        }

        /// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                live.RemoveAll(c => c == null);
                foreach (Camera c in live)
                    if (c.enabled && c.gameObject.activeInHierarchy && c.CompareTag("MainCamera"))
                        return c;
                return null;
            }
        }

        /// <summary>The ray from the camera through a screen point (pixels, origin at the bottom left),
        /// starting on the near clip plane.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float width = Screen.width > 0 ? Screen.width : 1f;
            float height = Screen.height > 0 ? Screen.height : 1f;
            float nx = position.x / width * 2f - 1f;
            float ny = position.y / height * 2f - 1f;
            float tanHalf = (float)System.Math.Tan(fieldOfView * 0.5f * System.Math.PI / 180.0);
            var local = new Vector3(nx * tanHalf * aspect, ny * tanHalf, 1f);
            Quaternion rotation = transform.rotation;
            Vector3 origin = transform.position + rotation * (local * nearClipPlane);
            Vector3 direction = (rotation * local).normalized;
            return new Ray(origin, direction);
        }
    }

    public class LightmapData
    {
        public Texture2D lightmapFar { get; set; }
        public Texture2D lightmapNear { get; set; }
    }

    public enum LightmapsMode
    {
        NonDirectional = 0,
        CombinedDirectional = 1
    }

    public static class LightmapSettings
    {
        static LightmapData[] maps = new LightmapData[0];

        static LightmapSettings()
        {
            Host.resetHooks.Add(() =>
            {
                maps = new LightmapData[0];
                lightmapsMode = LightmapsMode.NonDirectional;
            });
        }

        public static LightmapData[] lightmaps
        {
            get { return (LightmapData[])maps.Clone(); }
            set { maps = value == null ? new LightmapData[0] : (LightmapData[])value.Clone(); }
        }

        public static LightmapsMode lightmapsMode { get; set; }
    }

    public static class SystemInfo
    {
        public static bool supportsImageEffects { get { return true; } }
    }

    /// <summary>Editor drawing aids: nothing is drawn.</summary>
    public static class Gizmos
    {
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    /// <summary>Plays nothing; only knows whether it was started and not stopped.</summary>
    public class ParticleSystem : Component
    {
        bool playing;

        /// <summary>Starts playing when its object is active, as in Unity.</summary>
        public void Play()
        {
            if (gameObject.activeInHierarchy) playing = true;
        }

        public void Stop()
        {
            playing = false;
        }

        public bool isPlaying
        {
            get { return playing && gameObject.activeInHierarchy; }
        }
    }

    public enum AvatarIKGoal
    {
        LeftFoot = 0,
        RightFoot = 1,
        LeftHand = 2,
        RightHand = 3
    }

    /// <summary>Keeps its parameters, layer weights and IK goals; runs no state machine, so a trigger stays set
    /// (GetBool reads it) until ResetTrigger.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();
        readonly Vector3[] ikPositions = new Vector3[4];
        readonly float[] ikPositionWeights = new float[4];

        public void SetTrigger(string name) { bools[name] = true; }
        public void ResetTrigger(string name) { bools[name] = false; }

        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name)
        {
            bool v;
            return bools.TryGetValue(name, out v) && v;
        }

        public void SetInteger(string name, int value) { ints[name] = value; }
        public int GetInteger(string name)
        {
            int v;
            return ints.TryGetValue(name, out v) ? v : 0;
        }

        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name)
        {
            float v;
            return floats.TryGetValue(name, out v) ? v : 0f;
        }

        /// <summary>Layer 0 weighs 1; other layers 0 until set.</summary>
        public void SetLayerWeight(int layerIndex, float weight) { layerWeights[layerIndex] = weight; }
        public float GetLayerWeight(int layerIndex)
        {
            float w;
            if (layerWeights.TryGetValue(layerIndex, out w)) return w;
            return layerIndex == 0 ? 1f : 0f;
        }

        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { ikPositions[(int)goal] = goalPosition; }
        public Vector3 GetIKPosition(AvatarIKGoal goal) { return ikPositions[(int)goal]; }

        public void SetIKPositionWeight(AvatarIKGoal goal, float value) { ikPositionWeights[(int)goal] = Mathf.Clamp01(value); }
        public float GetIKPositionWeight(AvatarIKGoal goal) { return ikPositionWeights[(int)goal]; }
    }

    /// <summary>The legacy animation component: the game only switches its object on and off.</summary>
    public class Animation : Behaviour { }
}
