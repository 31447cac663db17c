// Stand-in for the Unity engine: assets (Resources, Texture2D, Sprite, TextAsset, AudioClip),
// renderers, Camera, ParticleSystem and AudioSource. Nothing is drawn or heard; they keep state.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum FilterMode { Bilinear }

    public class Texture2D : Object
    {
        public int width { get; private set; }
        public int height { get; private set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        /// <summary>
        /// Pivot and pixelsPerUnit are ignored here, so the sprite keeps only its texture and rect;
        /// Unity stores both and uses them for the sprite's pivot and its size in world units.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite { texture = texture, rect = rect };
        }
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }
        public TextAsset(string text) { this.text = text; }
    }

    public class AudioClip : Object
    {
        public int samples { get; private set; }
        public int frequency { get; private set; }
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

        /// <summary>
        /// The channels and stream arguments are dropped in this stub, while Unity keeps the
        /// channel count on the clip.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
        }
    }

    // Reads <AppContext.BaseDirectory>/Resources/<path>.png (Texture2D, size from the PNG header)
    // or .txt (TextAsset). The same path gives the same asset until Engine.Reset.
    public static class Resources
    {
        static Dictionary<string, Object> s_dicCache = new Dictionary<string, Object>();

        /// <summary>
        /// Only a Texture2D from a .png or a TextAsset from a .txt is found; any other type, such
        /// as Sprite or AudioClip, gives null here, though Unity's Resources.Load returns those
        /// too.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            string strKey = typeof(T).Name + ":" + path;
            if (s_dicCache.TryGetValue(strKey, out Object cached) && cached != null) return (T)cached;
            string strBase = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            Object asset = null;
            if (typeof(T) == typeof(Texture2D) && File.Exists(strBase + ".png"))
            {
                byte[] header = new byte[24];
                using (FileStream fs = File.OpenRead(strBase + ".png")) fs.ReadExactly(header, 0, 24);
                asset = new Texture2D(BigEndian(header, 16), BigEndian(header, 20));
            }
            else if (typeof(T) == typeof(TextAsset) && File.Exists(strBase + ".txt"))
            {
                asset = new TextAsset(File.ReadAllText(strBase + ".txt"));
            }
            if (asset == null) return null;
            asset.name = Path.GetFileName(path);
            s_dicCache[strKey] = asset;
            return (T)asset;
        }
        static int BigEndian(byte[] b, int i) { return (b[i] << 24) | (b[i + 1] << 16) | (b[i + 2] << 8) | b[i + 3]; }

        // Nothing to free: loaded assets are plain objects.
        public static void UnloadUnusedAssets() { }
        internal static void Clear() { s_dicCache.Clear(); }
    }

    public class Renderer : Component
    {
        public int sortingOrder { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class ParticleSystemRenderer : Renderer { }

    public enum ParticleSystemStopAction { None, Destroy }

    // Plays from creation (play on awake). Emits nothing. A system that does not loop stops once its
    // start delay and duration have passed, and with the Destroy stop action then destroys its object.
    public class ParticleSystem : Component
    {
        float m_fTime;
        public bool isPlaying { get; private set; } = true;
        public Transform customSimulationSpace { get; internal set; }
        public float startDelay { get; internal set; }
        public float duration { get; internal set; } = 1f;
        public bool loop { get; internal set; } = true;
        public ParticleSystemStopAction stopAction { get; internal set; }

        public void Stop() { isPlaying = false; }
        public MainModule main { get { return new MainModule(this); } }

        internal void Advance(float fDeltaTime)
        {
            if (!isPlaying || loop) return;
            m_fTime += fDeltaTime;
            if (m_fTime < startDelay + duration) return;
            isPlaying = false;
            if (stopAction == ParticleSystemStopAction.Destroy) Destroy(gameObject);
        }

        public struct MainModule
        {
            readonly ParticleSystem m_system;
            internal MainModule(ParticleSystem system) { m_system = system; }
            public Transform customSimulationSpace { get { return m_system.customSimulationSpace; } set { m_system.customSimulationSpace = value; } }
            public float startDelay { get { return m_system.startDelay; } set { m_system.startDelay = value; } }
            public float duration { get { return m_system.duration; } set { m_system.duration = value; } }
            public bool loop { get { return m_system.loop; } set { m_system.loop = value; } }
            public ParticleSystemStopAction stopAction { get { return m_system.stopAction; } set { m_system.stopAction = value; } }
        }
    }

    // One world unit is one screen pixel; the screen centre shows the camera's x, y.
    public class Camera : Behaviour
    {
        public bool orthographic { get; set; } = true;

        /// <summary>
        /// The orthographic flag and any camera size are never read here, unlike Unity, where the
        /// projection and orthographicSize decide this mapping.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(p.x - Screen.width / 2f + c.x, p.y - Screen.height / 2f + c.y, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(p.x - c.x + Screen.width / 2f, p.y - c.y + Screen.height / 2f, p.z - c.z);
        }
    }

    // Plays in time with Engine.Step: a clip that does not loop stops once its length has passed.
    public class AudioSource : Behaviour
    {
        bool m_bPlaying, m_bPaused;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public float time { get; set; }
        public bool isPlaying { get { return m_bPlaying && !m_bPaused; } }

        public void Play() { m_bPlaying = true; m_bPaused = false; time = 0f; }
        public void Pause() { if (m_bPlaying) m_bPaused = true; }
        public void UnPause() { m_bPaused = false; }
        public void Stop() { m_bPlaying = m_bPaused = false; time = 0f; }

        internal void Advance(float dt)
        {
            if (!isPlaying) return;
            float fLength = clip == null ? 0f : clip.length;
            time += dt;
            if (time < fLength) return;
            if (loop && fLength > 0f) time %= fLength;
            else Stop();
        }
    }
}
