// Plain stand-in of Unity for running the game's scripts here: objects, components, behaviours and the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        /// <summary>
        /// Unlike Unity, which copies the whole hierarchy, only the original's own components are
        /// copied, shallowly through Copy, and never its children; the copy is always active and
        /// has no parent.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = new GameObject(original.name + "(Clone)");
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (Component component in original.components.Where(c => !(c is Transform)))
            {
                copy.Attach(component.Copy());
            }
            return copy;
        }

        // the components of type T on the active objects of the scene, in the order the objects were made
        public static T[] FindObjectsOfType<T>() where T : Component
        {
            return GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal virtual Component Copy()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        class Routine
        {
            public IEnumerator steps;
            public float resumeAt;
        }

        /// <summary>
        /// Coroutines are kept in one static list not tied to a behaviour. Unlike Unity,
        /// deactivating the object does not stop them; only a scene load clears them.
        /// </summary>
        static readonly List<Routine> routines = new List<Routine>();
        internal bool started;

        public void StartCoroutine(IEnumerator routine)
        {
            Advance(new Routine { steps = routine });
        }

        static void Advance(Routine routine)
        {
            routines.Remove(routine);
            if (routine.steps.MoveNext())
            {
                WaitForSeconds wait = routine.steps.Current as WaitForSeconds;
                // A plain yield gives resumeAt now, so a coroutine started in Update that yields
                // null steps again in the same frame, where Unity waits for the next frame.
                routine.resumeAt = Time.realtimeSinceStartup + (wait == null ? 0f : wait.seconds);
                routines.Add(routine);
            }
        }

        internal static void ResumeCoroutines()
        {
            foreach (Routine routine in routines.Where(r => r.resumeAt <= Time.realtimeSinceStartup).ToList())
            {
                Engine.Run(() => Advance(routine));
            }
        }

        internal static void StopAllCoroutines()
        {
            routines.Clear();
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        bool activeSelf = true;

        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            all.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public static GameObject Find(string name)
        {
            return all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            return (T)Attach(new T());
        }

        internal Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }
    }

    public class Transform : Component
    {
        Vector3 eulerAngles;

        public Transform parent { get; set; }
        /// <summary>
        /// A position here is a world position kept apart from the parent, so unlike Unity a child
        /// does not move with its parent.
        /// </summary>
        public Vector3 position { get; set; }

        public Vector3 localEulerAngles
        {
            get => eulerAngles;
            set => eulerAngles = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z));
        }

        public Quaternion rotation
        {
            get => new Quaternion { eulerAngles = localEulerAngles };
            set => localEulerAngles = value.eulerAngles;
        }

        public Vector3 forward => TransformDirection(Vector3.forward);

        static float Wrap(float angle)
        {
            return ((angle % 360f) + 360f) % 360f;
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            localEulerAngles += new Vector3(xAngle, yAngle, zAngle);
        }

        // rotates round z, then x, then y, as Unity's Euler angles do
        public Vector3 TransformDirection(Vector3 direction)
        {
            float x = eulerAngles.x * Mathf.Deg2Rad, y = eulerAngles.y * Mathf.Deg2Rad, z = eulerAngles.z * Mathf.Deg2Rad;
            Vector3 v = new Vector3(direction.x * MathF.Cos(z) - direction.y * MathF.Sin(z), direction.x * MathF.Sin(z) + direction.y * MathF.Cos(z), direction.z);
            v = new Vector3(v.x, v.y * MathF.Cos(x) - v.z * MathF.Sin(x), v.y * MathF.Sin(x) + v.z * MathF.Cos(x));
            return new Vector3(v.x * MathF.Cos(y) + v.z * MathF.Sin(y), v.y, -v.x * MathF.Sin(y) + v.z * MathF.Cos(y));
        }

        public Transform Find(string name)
        {
            return GameObject.all.FirstOrDefault(g => g.transform.parent == this && g.name == name)?.transform;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    // for the start: one frame, as Unity runs it; true where a scene was loaded at its end
    public static class Engine
    {
        public static bool Frame()
        {
            Time.frameCount++;
            MonoBehaviour[] behaviours = Object.FindObjectsOfType<MonoBehaviour>();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => b.enabled && !b.started))
            {
                behaviour.started = true;
                // Only Start and Update are ever called; unlike Unity, Awake, OnEnable and other
                // messages are never sent.
                Call(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in behaviours.Where(b => b.enabled && b.gameObject.activeInHierarchy))
            {
                Call(behaviour, "Update");
            }
            MonoBehaviour.ResumeCoroutines();
            Input.EndFrame();
            return SceneManagement.SceneManager.LoadPendingScene();
        }

        static void Call(MonoBehaviour behaviour, string message)
        {
            MethodInfo method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            if (method != null)
            {
                Run(() => method.Invoke(behaviour, null));
            }
        }

        // as Unity's console: an exception in a script is logged and the frame goes on
        internal static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception exception)
            {
                Debug.Log(exception is TargetInvocationException ? exception.InnerException : exception);
            }
        }
    }
}
