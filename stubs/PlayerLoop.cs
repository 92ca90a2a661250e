// Stand-in for the Unity engine: what it does when it loads and plays a scene. Its own class, not
// one of the engine's.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();

        internal static IEnumerable<T> Live<T>() =>
            s_Objects.ToArray().Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>());

        /// <summary>
        /// One frame: Awake, then Start, for the scripts of active objects that have not had them
        /// (on the first frame, the whole scene), then Update, coroutines, animators and audio, each
        /// a step of Time.deltaTime.
        /// </summary>
        public static void Frame()
        {
            foreach (MonoBehaviour script in Live<MonoBehaviour>().Where(s => !s.m_Awoken))
            {
                script.m_Awoken = true;
                script.Call("Awake");
            }
            foreach (MonoBehaviour script in Live<MonoBehaviour>().Where(s => !s.m_Started).ToArray())
            {
                // A Start before this one may have hidden the object: its Start waits until it shows.
                if (!script.gameObject.activeInHierarchy)
                    continue;
                script.m_Started = true;
                script.Call("Start");
            }
            foreach (MonoBehaviour script in Live<MonoBehaviour>().Where(s => s.m_Started))
                script.Call("Update");
            foreach (MonoBehaviour script in Live<MonoBehaviour>())
                script.StepCoroutines();
            foreach (Animator animator in Live<Animator>())
                animator.Advance(Time.deltaTime);
            foreach (AudioSource source in Live<AudioSource>())
                source.Advance(Time.deltaTime);
            Time.time += Time.deltaTime;
        }

        /// <summary>Calls OnDestroy on every script that woke, then forgets the scene.</summary>
        public static void Unload()
        {
            foreach (MonoBehaviour script in s_Objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(s => s.m_Awoken).ToArray())
                script.Call("OnDestroy");
            s_Objects.Clear();
            RenderSettings.skybox = null;
            Time.time = 0;
        }
    }
}
