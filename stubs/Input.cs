// Plain stand-in of Unity for running the game's scripts here: input, the clock, the cursor, the application and the console.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        W,
        A,
        S,
        D,
        Escape,
        Space,
        Alpha1,
        Alpha2,
        Alpha3,
        Alpha4
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static float mouseX;
        static float mouseY;
        static bool leftButtonDown;

        public static float GetAxis(string axisName)
        {
            return axisName == "Mouse X" ? mouseX : axisName == "Mouse Y" ? mouseY : 0f;
        }

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return pressed.Contains(key);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && leftButtonDown;
        }

        // for the start: a key held from the next frame on, or let go
        public static void SetKey(KeyCode key, bool isHeld)
        {
            if (isHeld && held.Add(key))
            {
                pressed.Add(key);
            }
            if (!isHeld)
            {
                held.Remove(key);
            }
        }

        // for the start: the mouse's move and left button in the next frame
        public static void SetMouse(float x, float y, bool leftButton)
        {
            mouseX = x;
            mouseY = y;
            leftButtonDown = leftButton;
        }

        internal static void EndFrame()
        {
            pressed.Clear();
            SetMouse(0f, 0f, false);
        }
    }

    // a virtual clock moved by a fixed frame time
    public static class Time
    {
        internal static int frameCount;

        public static float deltaTime => 1f / 60f;
        public static float realtimeSinceStartup => frameCount / 60f;
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public static class Application
    {
        // for the start: whether the game asked to quit
        public static bool hasQuit { get; private set; }

        public static void Quit()
        {
            hasQuit = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        // draws in the editor's scene view only: nothing to show here
        public static void DrawRay(Vector3 start, Vector3 direction, Color color)
        {
        }
    }
}
