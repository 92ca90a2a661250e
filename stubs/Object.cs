// Stand-in for the Unity engine: objects, their components, the transform hierarchy and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        /// <summary>
        /// True for any non-null reference here; in Unity, an object that has been destroyed also
        /// converts to false.
        /// </summary>
        public static implicit operator bool(Object o) => !ReferenceEquals(o, null);

        /// <summary>A copy of the object with its components and children, at the root.</summary>
        public static GameObject Instantiate(GameObject original) => original.Clone();
    }

    public class GameObject : Object
    {
        readonly List<Component> m_Components = new List<Component>();
        bool m_Active = true;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            AddComponent(typeof(Transform));
            foreach (Type type in components)
                AddComponent(type);
            PlayerLoop.s_Objects.Add(this);
        }

        public Transform transform => (Transform)m_Components[0];
        public bool activeSelf => m_Active;
        public bool activeInHierarchy => m_Active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal IEnumerable<Component> components => m_Components;

        /// <summary>
        /// Only sets the flag; Unity's SetActive also calls OnEnable or OnDisable on the object's
        /// scripts at once.
        /// </summary>
        public void SetActive(bool value) => m_Active = value;

        /// <summary>
        /// Calls no script method here; Unity's AddComponent runs Awake and OnEnable at once on an
        /// active object.
        /// </summary>
        public Component AddComponent(Type type) => Attach((Component)Activator.CreateInstance(type));

        Component Attach(Component component)
        {
            component.m_GameObject = this;
            m_Components.Add(component);
            return component;
        }

        public T GetComponent<T>() => m_Components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => m_Components.FirstOrDefault(type.IsInstanceOfType);

        /// <summary>This object's components of type T, then those of everything below it.</summary>
        public T[] GetComponentsInChildren<T>() =>
            m_Components.OfType<T>().Concat(transform.m_Children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();

        /// <summary>An active object of that name, or null.</summary>
        public static GameObject Find(string name) => PlayerLoop.s_Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

        internal GameObject Clone()
        {
            // The copy keeps the original's name, while Unity's Instantiate gives the copied root
            // a "(Clone)" suffix.
            var copy = new GameObject(name);
            copy.m_Active = m_Active;
            copy.transform.CopyPose(transform);
            foreach (Component component in m_Components.Skip(1))
                copy.Attach(component.Copy());
            foreach (Transform child in transform.m_Children)
                child.gameObject.Clone().transform.Attach(copy.transform);
            return copy;
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject.transform;

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();

        internal Component Copy() => (Component)MemberwiseClone();
    }

    public class Transform : Component
    {
        Vector3 m_LocalPosition;
        Quaternion m_LocalRotation = Quaternion.identity;
        Vector3 m_LocalScale = new Vector3(1, 1, 1);
        Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value; }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }

        public Vector3 localEulerAngles
        {
            get => m_LocalRotation.eulerAngles;
            set => m_LocalRotation = Quaternion.Euler(value.x, value.y, value.z);
        }

        // Row-vector matrices: scale, then rotate, then move, then the parent's.
        N.Matrix4x4 Matrix
        {
            get
            {
                N.Matrix4x4 local = N.Matrix4x4.CreateScale(m_LocalScale.Numerics) * N.Matrix4x4.CreateFromQuaternion(m_LocalRotation.q)
                    * N.Matrix4x4.CreateTranslation(m_LocalPosition.Numerics);
                return m_Parent == null ? local : local * m_Parent.Matrix;
            }
        }

        public Vector3 position
        {
            get => new Vector3(Matrix.Translation);
            set
            {
                if (m_Parent == null)
                {
                    m_LocalPosition = value;
                    return;
                }
                N.Matrix4x4.Invert(m_Parent.Matrix, out N.Matrix4x4 inverse);
                m_LocalPosition = new Vector3(N.Vector3.Transform(value.Numerics, inverse));
            }
        }

        public Quaternion rotation
        {
            get => m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
            set => m_LocalRotation = m_Parent == null ? value : m_Parent.rotation.Inverse * value;
        }

        N.Vector3 lossyScale => m_Parent == null ? m_LocalScale.Numerics : m_LocalScale.Numerics * m_Parent.lossyScale;

        public Transform parent { get => m_Parent; set => SetParent(value); }

        /// <summary>Moves this under parent (null: the root), keeping its place in the world.</summary>
        public void SetParent(Transform parent)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            N.Vector3 worldScale = lossyScale;
            Attach(parent);
            position = worldPosition;
            rotation = worldRotation;
            m_LocalScale = new Vector3(parent == null ? worldScale : worldScale / parent.lossyScale);
        }

        internal void Attach(Transform parent)
        {
            m_Parent?.m_Children.Remove(this);
            m_Parent = parent;
            parent?.m_Children.Add(this);
        }

        internal void CopyPose(Transform other)
        {
            m_LocalPosition = other.m_LocalPosition;
            m_LocalRotation = other.m_LocalRotation;
            m_LocalScale = other.m_LocalScale;
        }

        /// <summary>Turns the object by angle degrees about axis through point.</summary>
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion turn = Quaternion.AngleAxis(angle, axis);
            position = point + turn * (position - point);
            rotation = turn * rotation;
        }

        /// <summary>Turns the object about its own axes, in degrees.</summary>
        public void Rotate(float x, float y, float z) => m_LocalRotation = m_LocalRotation * Quaternion.Euler(x, y, z);
    }

    public class MonoBehaviour : Component
    {
        internal List<Coroutine> m_Coroutines = new List<Coroutine>();
        internal bool m_Awoken, m_Started;

        /// <summary>Runs routine to its first yield now; the player loop steps it each frame after.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(routine);
            m_Coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine coroutine in m_Coroutines)
                coroutine.m_Done = true;
            m_Coroutines.Clear();
        }

        internal void StepCoroutines()
        {
            foreach (Coroutine coroutine in m_Coroutines.ToArray())
                coroutine.Step();
            m_Coroutines.RemoveAll(c => c.m_Done);
        }

        /// <summary>Calls the script's own method of that name, private or not, as the engine does.</summary>
        internal void Call(string method)
        {
            for (Type type = GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                MethodInfo found = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                if (found != null)
                {
                    found.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
                    return;
                }
            }
        }
    }

    public class Coroutine
    {
        readonly IEnumerator m_Routine;
        Coroutine m_WaitingFor;
        internal bool m_Done;

        internal Coroutine(IEnumerator routine) { m_Routine = routine; }

        // Yielding another coroutine waits until it ends; anything else waits one frame.
        internal void Step()
        {
            if (m_Done || (m_WaitingFor != null && !m_WaitingFor.m_Done))
                return;
            if (!m_Routine.MoveNext())
                m_Done = true;
            else
                m_WaitingFor = m_Routine.Current as Coroutine;
        }
    }
}
