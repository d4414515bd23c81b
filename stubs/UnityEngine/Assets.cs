// Stand-in for the Unity engine: renderers, materials, textures, GUI, Animator and audio (nothing drawn or heard).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        /// <summary>
        /// Only the shared material is stored; material, the same as in Unity, makes a per-renderer
        /// copy on first read.
        /// </summary>
        public bool enabled = true;
        Material shared;
        public Material sharedMaterial { get => shared; set => shared = value; }
        // Unity gives each renderer its own copy of the material on the first read of material.
        public Material material
        {
            get { if (shared == null || shared.owner != this) shared = new Material(shared) { owner = this }; return shared; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class Material : Object
    {
        internal Renderer owner;
        Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        public int renderQueue = 2000;
        public Material() { }
        public Material(Material source)
        {
            if (source == null) return;
            name = source.name;
            renderQueue = source.renderQueue;
            offsets = new Dictionary<string, Vector2>(source.offsets);
        }
        public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
        public Vector2 GetTextureOffset(string name) => offsets.TryGetValue(name, out var v) ? v : Vector2.zero;
        public void SetTextureOffset(string name, Vector2 offset) => offsets[name] = offset;
    }

    public class Sprite : Object { }

    public class Texture : Object
    {
        public int width, height;
    }

    public enum TextureFormat { RGB24 = 3 }

    public class Texture2D : Texture
    {
        /// <summary>
        /// The format and mipmap arguments are ignored here, and no pixel data is kept.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width; this.height = height;
        }
        /// <summary>
        /// ReadPixels, SetPixel and Apply do nothing in this stub, while Unity reads and writes the
        /// texture's pixels.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true) { }
        public void SetPixel(int x, int y, Color color) { }
        public void Apply() { }
    }

    public static class GUI
    {
        public static Color color = Color.white;
        public static void DrawTexture(Rect position, Texture image) { }
    }

    public class Animator : Behaviour
    {
        public float speed = 1;
        /// <summary>
        /// Triggers do nothing here, while Unity's Animator acts on them.
        /// </summary>
        public void SetTrigger(string name) { }
        public void ResetTrigger(string name) { }
    }

    public class AudioClip : Object
    {
        public AudioClip() { }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        bool playing;
        float vol = 1;
        /// <summary>
        /// Volume can only be set here, while Unity's AudioSource.volume can also be read.
        /// </summary>
        public float volume
        {
            set { if (playing && value != vol) Debug.Log($"AudioSource: {Name(clip)} at volume {value}"); vol = value; }
        }
        static string Name(AudioClip c) => c == null ? "null" : c.name;
        /// <summary>
        /// Playing only writes a log line here, while Unity outputs the sound.
        /// </summary>
        public void Play()
        {
            if (clip == null) return;
            playing = true;
            Debug.Log($"AudioSource: play {Name(clip)} at volume {vol}" + (loop ? " (loop)" : ""));
        }
        public void Stop()
        {
            if (playing) Debug.Log($"AudioSource: stop {Name(clip)}");
            playing = false;
        }
        public void PlayOneShot(AudioClip clip, float volumeScale = 1) => Debug.Log($"AudioSource: one shot {Name(clip)} at volume {vol * volumeScale}");
    }

    public class TextAsset : Object
    {
        public string text = "";
        public TextAsset(string text) { this.text = text; }
    }
}
