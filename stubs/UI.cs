// Plain stand-in of Unity for running the game's scripts here: events, buttons, sliders, texts and scenes.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
            {
                call();
            }
        }
    }

    public class UnityEvent<T0>
    {
        readonly List<Action<T0>> listeners = new List<Action<T0>>();

        public void AddListener(Action<T0> call)
        {
            listeners.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (Action<T0> call in listeners.ToArray())
            {
                call(arg0);
            }
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Button : Component
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Slider : Component
    {
        float current;

        public float minValue;
        public float maxValue;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        // kept within minValue..maxValue; a change is told to onValueChanged
        public float value
        {
            get => current;
            set
            {
                // A new slider has minValue and maxValue both at 0, unlike Unity's 0 and 1, so any
                // value is held at 0 until the range is set.
                float clamped = Mathf.Clamp(value, minValue, maxValue);
                if (clamped != current)
                {
                    current = clamped;
                    onValueChanged.Invoke(current);
                }
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static string activeScene;
        static string pendingScene;

        // for the start: what builds the scene of that name
        public static void AddScene(string sceneName, Action build)
        {
            builders[sceneName] = build;
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = activeScene };
        }

        // takes effect at the end of the frame
        public static void LoadScene(string sceneName)
        {
            pendingScene = sceneName;
        }

        internal static bool LoadPendingScene()
        {
            if (pendingScene == null)
            {
                return false;
            }
            GameObject.all.Clear();
            MonoBehaviour.StopAllCoroutines();
            activeScene = pendingScene;
            pendingScene = null;
            // A name never given to AddScene throws KeyNotFoundException here at the end of the
            // frame, where Unity logs an error instead.
            builders[activeScene]();
            return true;
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text = "";
    }
}
