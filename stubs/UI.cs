// Stand-in for the Unity engine: the UI components that the scripts set. Nothing is drawn.
using System;

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text { get; set; }
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite { get; set; }
    }

    public class Slider : MonoBehaviour
    {
        float m_Value;

        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;

        /// <summary>Kept between minValue and maxValue.</summary>
        public float value { get => m_Value; set => m_Value = Math.Clamp(value, minValue, maxValue); }
    }
}
