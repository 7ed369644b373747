// A plain stand-in for the game engine (Unity): not the engine. It holds only the members that the
// project's scripts, the example and the tests call, and runs the engine's part for them: object
// life cycle (Awake, OnEnable, Start, Update, OnDestroy), frames and coroutines.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// Destroy takes effect at once here and sends only OnDestroy, whereas Unity defers
        /// destruction to the end of the frame and calls OnDisable first on enabled behaviours.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go)
            {
                foreach (var component in go.m_Components.ToList())
                {
                    Destroy(component);
                }
                Engine.s_Objects.Remove(go);
            }
            else if (obj is Component component)
            {
                Engine.SendMessage(component, "OnDestroy");
                component.gameObject.m_Components.Remove(component);
            }
        }

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            return Engine.s_Objects.Where(go => includeInactive || go.activeSelf)
                .SelectMany(go => go.m_Components).OfType<T>().ToArray();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();

        public int layer;
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            Engine.s_Objects.Add(this);
            // Every object here gets a RectTransform as its transform, where Unity gives a new
            // GameObject a plain Transform.
            transform = AddComponent<RectTransform>();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            m_Components.Add(component);
            if (activeSelf)
            {
                Engine.Wake(component);
            }
            return component;
        }

        public T GetComponent<T>()
        {
            return m_Components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return m_Components.OfType<T>().ToArray();
        }

        /// <summary>
        /// Deactivating clears the coroutines but sends no OnDisable, which Unity calls on each
        /// enabled behaviour.
        /// </summary>
        public void SetActive(bool value)
        {
            if (value == activeSelf) return;

            activeSelf = value;
            foreach (var component in m_Components.ToList())
            {
                if (value)
                {
                    Engine.Wake(component);
                }
                else if (component is MonoBehaviour behaviour)
                {
                    behaviour.m_Coroutines.Clear();
                }
            }
        }
    }

    public class Component : Object
    {
        internal bool m_Awoken;
        internal bool m_Started;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Engine.Coroutine> m_Coroutines = new List<Engine.Coroutine>();

        /// <summary>
        /// Runs the named method's IEnumerator at once up to its first yield, then resumes it each frame.
        /// </summary>
        public void StartCoroutine(string methodName)
        {
            // Nothing stops a coroutine from starting on an inactive object here, which Unity
            // refuses with an error.
            var coroutine = new Engine.Coroutine((IEnumerator)Engine.FindMessage(GetType(), methodName).Invoke(this, null));
            if (coroutine.Resume(0f))
            {
                m_Coroutines.Add(coroutine);
            }
        }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get; private set; }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            // Only the parent is recorded: worldPositionStays is ignored and localPosition is left
            // as it is, where Unity, given true, changes the local values to keep the world
            // position.
            this.parent = parent;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public class WaitForSeconds
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    /// <summary>
    /// The stand-in's own loop: the host calls RunFrame once a frame, as the engine's player does.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();

        internal class Coroutine
        {
            readonly IEnumerator m_Routine;
            float m_Wait;

            public Coroutine(IEnumerator routine)
            {
                m_Routine = routine;
            }

            /// <summary>
            /// Counts the frame time against a WaitForSeconds, then steps on; false once the routine ends.
            /// </summary>
            public bool Resume(float deltaTime)
            {
                m_Wait -= deltaTime;
                if (m_Wait > 0f) return true;
                if (!m_Routine.MoveNext()) return false;

                m_Wait = m_Routine.Current is WaitForSeconds wait ? wait.m_Seconds : 0f;
                return true;
            }
        }

        /// <summary>
        /// One frame of deltaTime seconds: Start where it has not run, Update, then the coroutines.
        /// </summary>
        public static void RunFrame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.frameCount++;

            var behaviours = s_Objects.Where(go => go.activeSelf).SelectMany(go => go.m_Components)
                .OfType<Behaviour>().Where(b => b.enabled).ToList();
            foreach (var behaviour in behaviours.Where(b => !b.m_Started))
            {
                behaviour.m_Started = true;
                SendMessage(behaviour, "Start");
            }
            foreach (var behaviour in behaviours.Where(b => b.gameObject.activeSelf))
            {
                SendMessage(behaviour, "Update");
            }
            foreach (var behaviour in behaviours.OfType<MonoBehaviour>())
            {
                foreach (var coroutine in behaviour.m_Coroutines.ToList())
                {
                    if (behaviour.m_Coroutines.Contains(coroutine) && !coroutine.Resume(deltaTime))
                    {
                        behaviour.m_Coroutines.Remove(coroutine);
                    }
                }
            }
        }

        public static bool HasCoroutines(MonoBehaviour behaviour)
        {
            return behaviour.m_Coroutines.Count > 0;
        }

        /// <summary>
        /// Destroys every object and drops the requests still loading, as unloading the scene does.
        /// </summary>
        public static void Clear()
        {
            ResourceRequest.s_LastFrame = -1;
            foreach (var go in s_Objects.ToList())
            {
                Object.Destroy(go);
            }
        }

        internal static void Wake(Component component)
        {
            if (!component.m_Awoken)
            {
                component.m_Awoken = true;
                SendMessage(component, "Awake");
            }
            if (!(component is Behaviour behaviour) || behaviour.enabled)
            {
                SendMessage(component, "OnEnable");
            }
        }

        internal static void SendMessage(Component component, string methodName)
        {
            FindMessage(component.GetType(), methodName)?.Invoke(component, null);
        }

        internal static MethodInfo FindMessage(System.Type type, string methodName)
        {
            for (; type != null; type = type.BaseType)
            {
                var method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
                if (method != null) return method;
            }
            return null;
        }
    }

    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class SerializeField : System.Attribute
    {
    }

    public class AddComponentMenu : System.Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }

    public class RequireComponent : System.Attribute
    {
        public RequireComponent(System.Type requiredComponent)
        {
        }
    }
}
