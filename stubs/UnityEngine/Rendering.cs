// Stand-in for the Unity engine (UnityEngine): TextMesh, Renderer, MeshRenderer, Material, Font (they keep what is set
// and draw nothing: there is no renderer here), and the silent AudioSource and blank AudioClip (no sound device).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
        public TextAlignment alignment { get; set; }
        public TextAnchor anchor { get; set; }
        public float characterSize { get; set; } = 1f;
        public Font font { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public bool richText { get; set; } = true;
        public float tabSize { get; set; } = 4f;
        public float lineSpacing { get; set; } = 1f;
        public float offsetZ { get; set; }
    }

    public enum TextAlignment { }
    public enum TextAnchor { }
    public enum FontStyle { }

    public sealed class Font : Object { }

    public abstract class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material material { get; set; } = new Material();
        public bool castShadows { get; set; }
        public bool receiveShadows { get; set; }
        public int sortingLayerID { get; set; }
        public string sortingLayerName { get; set; } = "Default";
    }

    public sealed class MeshRenderer : Renderer { }

    public sealed class Material : Object
    {
        internal Material() { }
        /// <summary>
        /// The source is ignored here, unlike Unity, which copies the source material's shader and
        /// properties.
        /// </summary>
        public Material(Material source) { }
    }

    public sealed class AudioClip : Object { }

    /// <summary>Silent: keeps its settings; `time` runs with the unscaled frame time while it plays.</summary>
    public sealed class AudioSource : Behaviour
    {
        static readonly List<AudioSource> All = new List<AudioSource>();
        public AudioSource() { All.Add(this); }

        public float volume { get; set; } = 1f;
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float time { get; set; }
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; time = 0f; }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }

        internal static void Advance(float unscaledDeltaTime)
        {
            All.RemoveAll(a => a._destroyed);
            foreach (var a in All)
                if (a.isPlaying && !(a.gameObject is null) && a.gameObject.InScene) a.time += unscaledDeltaTime;
        }
    }
}
