// Stand-in for Unity's assets and renderers: textures, sprites, materials, audio, line/trail renderers, particles and animators. Nothing is drawn or heard; each holds its values.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    /// <summary>
    /// Enums, textures, materials, renderers, audio and animators that only keep the values set on
    /// them and draw or play nothing. A TrailRenderer registers itself in a static list and lays
    /// its points through a PlayerLoopHooks after-update hook.
    /// </summary>
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
    public enum LightProbeUsage { Off, BlendProbes, UseProxyVolume, CustomProvided = 4 }
    public enum ReflectionProbeUsage { Off, BlendProbes, BlendProbesAndSkybox, Simple }
}

namespace UnityEngine
{
    using UnityEngine.Rendering;

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum HorizontalWrapMode { Wrap, Overflow }
    public enum VerticalWrapMode { Truncate, Overflow }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }
    public enum TextureFormat { RGBA32 = 4 }
    public enum LineAlignment { View, TransformZ }
    public enum LineTextureMode { Stretch, Tile, DistributePerSegment, RepeatPerSegment }
    public enum MotionVectorGenerationMode { Camera, Object, ForceNoMotion }

    public partial class Texture : Object
    {
        public int width, height;
        public FilterMode filterMode = FilterMode.Bilinear;
        public TextureWrapMode wrapMode;
        public int anisoLevel = 1;
        public float mipMapBias;
    }

    /// <summary>Raw data is width x height RGBA32 bytes, the top mip level only; other data is refused.</summary>
    public partial class Texture2D : Texture
    {
        private byte[] m_data;
        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;
        public int mipmapCount { get; private set; } = 1;
        public Texture2D(int width, int height)
        {
            Resize(width, height, TextureFormat.RGBA32, false);
        }
        public bool Resize(int width, int height, TextureFormat format, bool hasMipMap)
        {
            this.width = width;
            this.height = height;
            this.format = format;
            mipmapCount = hasMipMap ? 1 + (int)Math.Log2(Math.Max(1, Math.Max(width, height))) : 1;
            m_data = new byte[width * height * 4];
            return true;
        }
        public byte[] GetRawTextureData() => (byte[])m_data.Clone();
        public void LoadRawTextureData(byte[] data)
        {
            if (data.Length != m_data.Length)
                throw new ArgumentException("LoadRawTextureData: " + data.Length + " bytes do not fit a " + width + " x " + height + " texture");
            m_data = (byte[])data.Clone();
        }
        /// <summary>
        /// Apply does nothing here, because there is no GPU copy; in Unity it uploads the changed
        /// pixel data.
        /// </summary>
        public void Apply() { }
    }

    public partial class Sprite : Object
    {
        public Texture2D texture;
        /// <summary>A blank sprite standing in for the art.</summary>
        public static Sprite Create(string name) => new Sprite { name = name, texture = new Texture2D(1, 1) };
    }

    public partial class Material : Object
    {
        public Color color = Color.white;
        public Vector2 mainTextureScale = Vector2.one;
        public Vector2 mainTextureOffset;

        public Material() { }

        public Material(Material source)
        {
            name = source.name + " (Instance)";
            color = source.color;
            mainTextureScale = source.mainTextureScale;
            mainTextureOffset = source.mainTextureOffset;
        }
    }

    [Serializable]
    public class Gradient
    {
        public GradientColorKey[] colorKeys = { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.white, 1) };
        public GradientAlphaKey[] alphaKeys = { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) };
    }
    [Serializable] public struct GradientColorKey { public Color color; public float time; public GradientColorKey(Color c, float t) { color = c; time = t; } }
    [Serializable] public struct GradientAlphaKey { public float alpha, time; public GradientAlphaKey(float a, float t) { alpha = a; time = t; } }

    public partial class Renderer : Component
    {
        public bool enabled = true;
        private Material m_material;
        /// <summary>The renderer's own copy of sharedMaterial, made when first read.</summary>
        public Material material
        {
            // The copy lives only in m_material; in Unity the new instance also becomes
            // sharedMaterial, and sharedMaterial is sharedMaterials[0], whereas these fields stay
            // apart here.
            get { return m_material ?? (m_material = new Material(sharedMaterial)); }
            set { m_material = value; }
        }
        public Material sharedMaterial = new Material();
        public Material[] materials = new Material[0], sharedMaterials = new Material[0];
        public ShadowCastingMode shadowCastingMode;
        public bool receiveShadows;
        public int lightmapIndex = -1, realtimeLightmapIndex = -1;
        public Vector4 lightmapScaleOffset = new Vector4(1, 1, 0, 0), realtimeLightmapScaleOffset = new Vector4(1, 1, 0, 0);
        public MotionVectorGenerationMode motionVectorGenerationMode;
        public LightProbeUsage lightProbeUsage;
        public GameObject lightProbeProxyVolumeOverride;
        public Transform probeAnchor;
        public ReflectionProbeUsage reflectionProbeUsage;
        public string sortingLayerName = "Default";
        public int sortingLayerID, sortingOrder;
    }

    public partial class LineRenderer : Renderer
    {
        private Vector3[] m_positions = new Vector3[2];
        public float startWidth = 1, endWidth = 1, widthMultiplier = 1;
        public Color startColor = Color.white, endColor = Color.white;
        public Gradient colorGradient = new Gradient();
        public bool useWorldSpace = true, loop;
        public int numCornerVertices, numCapVertices;
        public LineTextureMode textureMode;
        public LineAlignment alignment;

        public int positionCount
        {
            get => m_positions.Length;
            set => Array.Resize(ref m_positions, value);
        }
        public void SetPosition(int i, Vector3 p) { m_positions[i] = p; }
        public Vector3 GetPosition(int i) => m_positions[i];
        public void SetPositions(Vector3[] ps) { m_positions = (Vector3[])ps.Clone(); }
        public int GetPositions(Vector3[] ps)
        {
            int n = Math.Min(ps.Length, m_positions.Length);
            Array.Copy(m_positions, ps, n);
            return n;
        }
    }

    /// <summary>Lays a point each frame its object has moved and drops the points older than time.</summary>
    public partial class TrailRenderer : Renderer
    {
        private static readonly List<TrailRenderer> s_trails = new List<TrailRenderer>();
        public float time = 5;
        private readonly List<KeyValuePair<Vector3, float>> m_points = new List<KeyValuePair<Vector3, float>>();

        static TrailRenderer()
        {
            PlayerLoopHooks.AfterUpdate += () =>
            {
                s_trails.RemoveAll(t => t == null);
                foreach (TrailRenderer t in s_trails) t.Lay();
            };
            PlayerLoopHooks.Reset += s_trails.Clear;
        }
        public TrailRenderer() { s_trails.Add(this); }

        public int positionCount => m_points.Count;
        public void Clear() { m_points.Clear(); }

        private void Lay()
        {
            m_points.RemoveAll(p => p.Value < Time.time - time);
            Vector3 here = transform.position;
            // Any change of position lays a point here, while Unity's TrailRenderer waits until
            // the object has moved minVertexDistance.
            if (enabled && gameObject.activeInHierarchy && (m_points.Count == 0 || m_points[m_points.Count - 1].Key != here))
                m_points.Add(new KeyValuePair<Vector3, float>(here, Time.time));
        }
    }

    public partial class ParticleSystem : Component
    {
        public bool playOnAwake = true;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Clear() { }
    }

    /// <summary>Holds the state last played; no clip runs, so animation events come from the caller.</summary>
    public partial class Animator : Behaviour
    {
        public string CurrentState { get; private set; }
        public void Play(string state) { CurrentState = state; }
    }

    public partial class AudioClip : Object
    {
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency == 0 ? 0 : (float)samples / frequency;
        private float[] m_data = new float[0];

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, m_data = new float[lengthSamples * channels] };
        public bool GetData(float[] data, int offset)
        {
            // offset indexes the interleaved float array directly, and both methods always return
            // true; Unity counts offset in sample frames of one float per channel.
            Array.Copy(m_data, offset, data, 0, Math.Min(data.Length, m_data.Length - offset));
            return true;
        }
        public bool SetData(float[] data, int offset)
        {
            Array.Copy(data, 0, m_data, offset, Math.Min(data.Length, m_data.Length - offset));
            return true;
        }
    }

    /// <summary>Keeps its play state, volume and the sounds played, newest last.</summary>
    public partial class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool loop, mute, playOnAwake = true;
        /// <summary>
        /// This stays true until Stop or Pause, whereas in Unity it turns false once a clip that
        /// does not loop has finished.
        /// </summary>
        public bool isPlaying { get; private set; }
        [NonSerialized] public readonly List<KeyValuePair<AudioClip, float>> Played = new List<KeyValuePair<AudioClip, float>>();

        public void Play() { isPlaying = true; Played.Add(new KeyValuePair<AudioClip, float>(clip, volume)); }
        public void Pause() { isPlaying = false; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip, float volumeScale = 1) => Played.Add(new KeyValuePair<AudioClip, float>(clip, volumeScale * volume));
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public partial class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public int sortingOrder;
    }

    public partial class CanvasRenderer : Component { }

    public class GUIStyleState
    {
        public Texture2D background;
        public Color textColor;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public TextAnchor alignment;
        public int fontSize;
        public static GUIStyle none => new GUIStyle();
    }
}
