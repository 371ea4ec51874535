// Stand-in for the Unity engine: renderers, materials, placeholder art, sound, animation and UI.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AnimationClip : Object
    {
        public float length;
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            m_colors = new Dictionary<string, Color>(source.m_colors);
            m_textures = new Dictionary<string, Texture>(source.m_textures);
        }

        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }

        public void SetColor(string name, Color value) { m_colors[name] = value; }
        public Color GetColor(string name) => m_colors.TryGetValue(name, out Color value) ? value : default;
        public void SetTexture(string name, Texture value) { m_textures[name] = value; }
        public Texture GetTexture(string name) => m_textures.TryGetValue(name, out Texture value) ? value : null;
    }

    public class Renderer : Component
    {
        private Material m_material;
        public Rendering.ShadowCastingMode shadowCastingMode;
        public bool receiveShadows;

        public Material material { get => m_material ??= new Material(); set => m_material = value; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1, 1);
    }

    /// <summary>
    /// Plays its clip; one that does not loop stops once the clip's length has passed.
    /// </summary>
    public class AudioSource : Component
    {
        public AudioClip clip;
        /// <summary>
        /// pitch is stored, but isPlaying measures the clip at normal speed whatever its value,
        /// unlike Unity, where pitch changes playback speed and so how long a clip plays.
        /// </summary>
        public float pitch = 1;
        public bool loop;
        /// <summary>
        /// playOnAwake is stored but nothing in this stub acts on it, unlike Unity, where an
        /// enabled source with a clip starts playing when it awakes.
        /// </summary>
        public bool playOnAwake = true;
        private float m_volume = 1;
        private bool m_playing;
        private double m_startTime;

        public float volume { get => m_volume; set => m_volume = Mathf.Clamp01(value); }
        public bool isPlaying => m_playing && (loop || Time.ms_time - m_startTime < clip.length);

        public void Play()
        {
            m_playing = clip != null;
            m_startTime = Time.ms_time;
            if (m_playing)
            {
                Engine.played.Add(clip);
            }
        }

        public void Stop() { m_playing = false; }
    }

    public class Animator : Component
    {
        private readonly Dictionary<string, bool> m_bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) { m_bools[name] = value; }
        public bool GetBool(string name) => m_bools.TryGetValue(name, out bool value) && value;
    }

    public class Animation : Component
    {
        public AnimationClip clip;
        private double m_startTime = double.NegativeInfinity;

        public bool isPlaying => clip != null && Time.ms_time - m_startTime < clip.length;

        public void Play() { m_startTime = Time.ms_time; }
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Text : Component
    {
        public string text;
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off,
        On
    }
}
