// Stand-in for the Unity engine (UnityEngine), not the engine itself: audio, animation and
// rendering components that keep their state and draw or sound nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public readonly float length;
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    // Plays until Stop or until its clip's length has passed.
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        bool playing;
        double startTime;
        public bool isPlaying => playing && clip != null && EngineHost.time < startTime + clip.length;
        public void Play() { playing = true; startTime = EngineHost.time; }
        public void Stop() => playing = false;
    }

    public sealed class Animator : Behaviour
    {
        List<string> trueBools = new List<string>();
        public bool GetBool(string name) => trueBools.Contains(name);
        public void SetBool(string name, bool value)
        {
            trueBools.Remove(name);
            if (value) trueBools.Add(name);
        }
    }

    public class Renderer : Component
    {
        Material current;
        public bool enabled = true;
        public Material material { get => current ?? (current = new Material(null)); set => current = value; }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Color color = new Color(1, 1, 1, 1);
        public Sprite sprite;
    }

    public sealed class LineRenderer : Renderer
    {
        List<Vector3> positions = new List<Vector3>();
        public float startWidth, endWidth;
        public int positionCount => positions.Count;
        public Vector3 GetPosition(int index) => positions[index];
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetVertexCount(int count)
        {
            while (positions.Count > count) positions.RemoveAt(positions.Count - 1);
            while (positions.Count < count) positions.Add(Vector3.zero);
        }
    }

    public sealed class Shader : Object
    {
        /// <summary>
        /// Any name gives a new Shader in this stub, unlike Unity, whose Shader.Find returns null
        /// when no shader of that name exists.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public sealed class Material : Object
    {
        public Shader shader;
        public Color color = new Color(1, 1, 1, 1);
        public Texture mainTexture;
        public Material(Shader shader) { this.shader = shader; }
    }

    public sealed class Sprite : Object { }

    public class Texture : Object { }

    public sealed class Texture2D : Texture { }

    // No video is decoded: playing only counts as playing.
    public sealed class MovieTexture : Texture
    {
        /// <summary>
        /// Stays true once played in this stub, while Unity's MovieTexture.isPlaying turns false
        /// again when the movie ends or is stopped.
        /// </summary>
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
    }
}
