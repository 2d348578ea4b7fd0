// Stand-in for Unity's rendering, camera, sound, animation and UI: state only, nothing is drawn or heard.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Keeps material floats, renderer, camera, animator, particle and audio flags as plain values
    /// that tests set and read back.
    /// </summary>
    public class Sprite : Object { }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();

        /// <summary>Stand-in only: the host names the shaders the project's assets hold.</summary>
        public static void Register(string shaderName) => s_Shaders[shaderName] = new Shader { name = shaderName };

        public static Shader Find(string shaderName) => s_Shaders.TryGetValue(shaderName, out var shader) ? shader : null;

        public static int PropertyToID(string propertyName)
        {
            if (!s_Ids.TryGetValue(propertyName, out var id))
            {
                s_Ids[propertyName] = id = s_Ids.Count + 1;
            }
            return id;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<int, float> m_Floats = new Dictionary<int, float>();

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader.name;
        }

        public Material(Material source) : this(source.shader)
        {
            name = source.name;
            foreach (var pair in source.m_Floats)
            {
                m_Floats[pair.Key] = pair.Value;
            }
        }

        public Shader shader { get; set; }

        public void SetFloat(string propertyName, float value) => SetFloat(Shader.PropertyToID(propertyName), value);
        public void SetFloat(int nameID, float value) => m_Floats[nameID] = value;
        public float GetFloat(string propertyName) => GetFloat(Shader.PropertyToID(propertyName));
        public float GetFloat(int nameID) => m_Floats.TryGetValue(nameID, out var value) ? value : 0;
    }

    public class Renderer : Component
    {
        Material m_Material;

        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get; set; }

        /// <summary>This renderer's own copy of sharedMaterial, made at the first read.</summary>
        public Material material => m_Material ??= sharedMaterial == null ? null : new Material(sharedMaterial);
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] m_Positions = new Vector3[2];

        public void SetPositions(Vector3[] positions) => m_Positions = positions.ToArray();
        public Vector3 GetPosition(int index) => m_Positions[index];
    }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5;

        /// <summary>The enabled camera tagged "MainCamera".</summary>
        public static Camera main => Engine.s_Objects.Where(o => o.activeInHierarchy && o.tag == "MainCamera")
            .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        /// <summary>Orthographic: pixels from the bottom left, z the depth in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 centre = transform.position;
            // Unlike Unity, the camera's rotation is ignored and the view is always treated as
            // orthographic, so a pixel maps straight onto an axis-aligned box around the camera.
            return new Vector3(centre.x + (position.x / Screen.width - 0.5f) * 2 * orthographicSize * Screen.width / Screen.height,
                centre.y + (position.y / Screen.height - 0.5f) * 2 * orthographicSize, centre.z + position.z);
        }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        readonly HashSet<string> m_Triggers = new HashSet<string>();

        public void SetFloat(string name, float value) => m_Floats[name] = value;
        public float GetFloat(string name) => m_Floats.TryGetValue(name, out var value) ? value : 0;
        public void SetTrigger(string name) => m_Triggers.Add(name);
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public bool isPaused { get; private set; }

        public void Play()
        {
            isPlaying = true;
            isPaused = false;
        }

        public void Pause()
        {
            isPlaying = false;
            isPaused = true;
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public float pitch { get; set; } = 1;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Unlike Unity, where isPlaying drops once the clip ends, here it stays set until the next
        /// call; PlayOneShot also ignores volumeScale.
        /// </summary>
        public void Play() => isPlaying = clip != null;
        public void PlayOneShot(AudioClip clip, float volumeScale = 1) => isPlaying = clip != null;
    }

    public class AudioHighPassFilter : Behaviour
    {
        public float cutoffFrequency { get; set; } = 5000;
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text { get; set; } = string.Empty;
        public Color color { get; set; }
    }

    public class Image : MonoBehaviour
    {
        public float fillAmount { get; set; } = 1;
    }
}
