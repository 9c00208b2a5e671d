// Stand-in for the game engine, not the engine itself: the audio, rendering and physics parts that
// the game's scripts call. No sound is made and nothing is drawn; they keep the state the scripts
// set and read.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A sound asset with a name and a length in seconds.
    /// </summary>
    public class AudioClip : Object
    {
        public float length { get; init; }
    }

    /// <summary>
    /// Plays a clip; setting another clip stops it, and with playOnAwake it starts when its object
    /// goes live.
    /// </summary>
    public class AudioSource : Behaviour
    {
        private AudioClip current;

        public AudioClip clip
        {
            get => current;
            set
            {
                Stop();
                current = value;
            }
        }

        public float volume { get; set; } = 1;

        public float pitch { get; set; } = 1;

        public bool loop { get; set; }

        public bool playOnAwake { get; set; } = true;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = current != null;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void Pause()
        {
            isPlaying = false;
        }

        private void Awake()
        {
            if (playOnAwake)
            {
                Play();
            }
        }
    }

    /// <summary>
    /// A UI root; its children are on screen while it is enabled.
    /// </summary>
    public class Canvas : Behaviour
    {
    }

    /// <summary>
    /// An image asset.
    /// </summary>
    public class Texture : Object
    {
    }

    /// <summary>
    /// A surface with a main texture and texture offsets.
    /// </summary>
    public class Material : Object
    {
        private readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        public Texture mainTexture { get; set; }

        public void SetTextureOffset(string name, Vector2 value)
        {
            offsets[name] = value;
        }
    }

    /// <summary>
    /// Draws its object with a material.
    /// </summary>
    public class Renderer : Component
    {
        public Material material { get; set; } = new Material();
    }

    /// <summary>
    /// An axis-aligned box of the given size around its object.
    /// </summary>
    public class Collider : Component
    {
        public bool isTrigger { get; set; }

        public Vector3 size { get; set; } = new Vector3(1, 1, 1);

        internal bool Overlaps(Collider other)
        {
            Vector3 distance = transform.position - other.transform.position, reach = size + other.size;
            return Mathf.Abs(distance.x) * 2 < reach.x && Mathf.Abs(distance.y) * 2 < reach.y && Mathf.Abs(distance.z) * 2 < reach.z;
        }
    }
}
