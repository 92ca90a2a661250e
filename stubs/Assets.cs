// Stand-in for the Unity engine: assets (named placeholders where they would hold art or sound),
// renderers, particles, audio, the Animator, the camera and JsonUtility. Nothing is drawn or heard:
// each keeps the state that the scripts set, so it can be read back.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, object> m_Properties;

        public Material(string name)
        {
            this.name = name;
            m_Properties = new Dictionary<string, object>();
        }

        public Material(Material source)
        {
            name = source.name;
            m_Properties = new Dictionary<string, object>(source.m_Properties);
        }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => Get<Texture>("_MainTex"); set => m_Properties["_MainTex"] = value; }

        public void SetColor(string property, Color value) => m_Properties[property] = value;
        public void SetFloat(string property, float value) => m_Properties[property] = value;
        public void SetVector(string property, Vector4 value) => m_Properties[property] = value;

        public Color GetColor(string property) => Get<Color>(property);
        public float GetFloat(string property) => Get<float>(property);
        public Vector4 GetVector(string property) => Get<Vector4>(property);

        T Get<T>(string property) => m_Properties.TryGetValue(property, out object value) ? (T)value : default;
    }

    public class Texture : Object
    {
        public Texture(string name) { this.name = name; }
    }

    public class Texture2D : Texture
    {
        readonly Color[] m_Pixels;

        public Texture2D(int width, int height) : base(null)
        {
            this.width = width;
            this.height = height;
            m_Pixels = new Color[width * height];
        }

        public int width { get; }
        public int height { get; }

        public void SetPixel(int x, int y, Color color) => m_Pixels[y * width + x] = color;

        /// <summary>The block's pixels row by row, from the bottom row up.</summary>
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var pixels = new Color[blockWidth * blockHeight];
            for (int row = 0; row < blockHeight; row++)
                Array.Copy(m_Pixels, (y + row) * width + x, pixels, row * blockWidth, blockWidth);
            return pixels;
        }
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        public float length { get; }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }

        public string text { get; }
    }

    public class Renderer : Component
    {
        Material m_Material;
        bool m_Own;

        public Material sharedMaterial { get => m_Material; set { m_Material = value; m_Own = false; } }

        /// <summary>This renderer's own material: a copy of the shared one, made on first read.</summary>
        public Material material
        {
            get
            {
                if (!m_Own)
                {
                    m_Material = new Material(m_Material);
                    m_Own = true;
                }
                return m_Material;
            }
            set { m_Material = value; m_Own = true; }
        }
    }

    public class ParticleSystemRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        Vector3[] m_Positions = new Vector3[0];

        public float startWidth { get; set; }
        public float endWidth { get; set; }

        public int positionCount
        {
            get => m_Positions.Length;
            set => Array.Resize(ref m_Positions, value);
        }

        public void SetPosition(int index, Vector3 position) => m_Positions[index] = position;
        public Vector3 GetPosition(int index) => m_Positions[index];
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class AudioSource : Component
    {
        float m_Time;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }

        /// <summary>Plays the clip from its start; without a clip nothing plays.</summary>
        public void Play()
        {
            isPlaying = clip != null;
            m_Time = 0f;
        }

        internal void Advance(float deltaTime)
        {
            if (!isPlaying)
                return;
            m_Time += deltaTime;
            if (m_Time >= clip.length)
            {
                m_Time -= clip.length;
                isPlaying = loop;
            }
        }
    }

    /// <summary>
    /// What an Animator Controller asset would hold comes from whoever builds the scene: Play sets
    /// the state to start in, AddTrigger the state that each trigger leads to and its clip's length.
    /// </summary>
    public class Animator : Component
    {
        readonly Dictionary<string, string> m_Triggers = new Dictionary<string, string>();
        readonly Dictionary<string, float> m_Lengths = new Dictionary<string, float>();
        string m_State;
        float m_Time;

        public void AddTrigger(string trigger, string state, float clipLength)
        {
            m_Triggers[trigger] = state;
            m_Lengths[state] = clipLength;
        }

        public void Play(string state)
        {
            m_State = state;
            m_Time = 0f;
        }

        public void SetTrigger(string trigger)
        {
            if (m_Triggers.TryGetValue(trigger, out string state))
                Play(state);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) =>
            new AnimatorStateInfo(m_State, m_Time / m_Lengths.GetValueOrDefault(m_State ?? "", 1f));

        internal void Advance(float deltaTime) => m_Time += deltaTime;
    }

    public struct AnimatorStateInfo
    {
        internal AnimatorStateInfo(string state, float normalizedTime)
        {
            stateName = state;
            this.normalizedTime = normalizedTime;
        }

        // The stand-in's own: the state's name, for the host to show.
        public string stateName { get; }
        /// <summary>How many times the state's clip has played through.</summary>
        public float normalizedTime { get; }

        public bool IsName(string name) => name == stateName;
    }

    public class Camera : Component
    {
        /// <summary>The first camera of an active object.</summary>
        public static Camera main => PlayerLoop.Live<Camera>().FirstOrDefault();
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions { IncludeFields = true };

        /// <summary>Fills the public fields of a new T from the JSON's keys of the same names.</summary>
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, s_Options);
    }
}
