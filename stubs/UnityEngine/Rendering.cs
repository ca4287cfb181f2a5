// Stand-in for UnityEngine's rendering, audio and animation types: plain data holders. Nothing is
// drawn or heard; AudioSource records what it plays and Animator its triggers. Camera has an
// orthographic top-down WorldToViewportPoint, which also decides OnBecameVisible/Invisible.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Shader : Object { }

    public class Texture : Object
    {
        public int width = 4, height = 4;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        /// <summary>Nothing is drawn, so the encoded picture is empty.</summary>
        public byte[] EncodeToJPG() { return new byte[0]; }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
    }

    public class Material : Object
    {
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        public Shader shader;
        public Color color = Color.white;

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            color = source.color;
            foreach (KeyValuePair<string, Texture> pair in source.textures)
                textures[pair.Key] = pair.Value;
        }

        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }

        public Texture GetTexture(string propertyName) { Texture t; return textures.TryGetValue(propertyName, out t) ? t : null; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials = new Material[0];
        [NonSerialized] bool instanced;
        [NonSerialized] bool visible;

        /// <summary>As in Unity, the first access gives this renderer its own copies of its materials.</summary>
        public Material[] materials
        {
            get
            {
                if (!instanced)
                {
                    sharedMaterials = sharedMaterials.Select(m => m == null ? null : new Material(m)).ToArray();
                    instanced = true;
                }
                return sharedMaterials;
            }
            set { sharedMaterials = value; instanced = true; }
        }

        public Material material
        {
            get { return materials.Length > 0 ? materials[0] : null; }
            set { materials = new[] { value }.Concat(sharedMaterials.Skip(1)).ToArray(); }
        }

        /// <summary>Each frame: a renderer seen by an active camera, or no longer seen, is told so.</summary>
        internal static void UpdateVisibility()
        {
            Camera[] cameras = Object.FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray();
            foreach (Renderer r in Object.FindObjectsOfType<Renderer>())
            {
                bool seen = r.enabled && cameras.Any(c => c.Sees(r.transform.position));
                if (seen == r.visible)
                    continue;
                r.visible = seen;
                r.gameObject.SendMessage(seen ? "OnBecameVisible" : "OnBecameInvisible");
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public enum LightShadows { None, Hard, Soft }

    public class Light : Behaviour
    {
        public float intensity = 1;
        public LightShadows shadows;
        public Color color = Color.white;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public float aspect = 16f / 9f;

        /// <summary>The enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); }
        }

        /// <summary>Top-down orthographic: world x and z across the view, height below the camera as z.</summary>
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / (2 * orthographicSize * aspect) + 0.5f, (p.z - c.z) / (2 * orthographicSize) + 0.5f, c.y - p.y);
        }

        internal bool Sees(Vector3 p)
        {
            Vector3 v = WorldToViewportPoint(p);
            // Depth is not checked, so a point above the camera or beyond any far plane still
            // counts as seen.
            return v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1;
        }
    }

    public class ParticleSystem : Component
    {
    }

    public class Animator : Behaviour
    {
        public readonly List<string> triggers = new List<string>();

        public string lastTrigger { get { return triggers.LastOrDefault(); } }

        /// <summary>
        /// Any name is accepted and kept; a trigger is never consumed by a transition, as it would
        /// be in Unity.
        /// </summary>
        public void SetTrigger(string name) { triggers.Add(name); }
    }

    public class AudioClip : Object
    {
        /// <summary>
        /// A fixed length, not taken from any audio data.
        /// </summary>
        public float length = 1;
    }

    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    public class AudioSource : Behaviour
    {
        /// <summary>Every clip any source has played, in order, for the host's output and the tests.</summary>
        public static readonly List<string> played = new List<string>();

        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        public bool playOnAwake = true;
        public AudioRolloffMode rolloffMode;
        public AudioClip lastPlayed { get; private set; }

        public void Play()
        {
            Record(clip);
        }

        /// <summary>
        /// Nothing stops, so lastPlayed and played keep the clip, unlike Unity, which ends
        /// playback.
        /// </summary>
        public void Stop()
        {
        }

        public void PlayOneShot(AudioClip oneShot) { Record(oneShot); }

        public void PlayOneShot(AudioClip oneShot, float volumeScale) { Record(oneShot); }

        void Record(AudioClip played)
        {
            lastPlayed = played;
            if (played != null)
                AudioSource.played.Add(played.name);
        }
    }

    public class AudioListener : Behaviour { }
}
