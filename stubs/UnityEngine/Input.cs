// Plain stand-in for the Unity engine (Input, Touch, TouchPhase) so the game's scripts can run without it.
// The start program sets the state through Engine's input calls; "down" and "up" last one frame.
// There is no touch screen: the start program drives the mouse, so no touch is ever down.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Ended }

    public struct Touch
    {
        public Vector2 position { get; }
        public Vector2 deltaPosition { get; }
        public TouchPhase phase { get; }
    }

    public static class Input
    {
        internal static Vector3 mouse;
        internal static readonly bool[] buttons = new bool[3], down = new bool[3], up = new bool[3];
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static readonly HashSet<string> pressed = new HashSet<string>();

        public static Vector3 mousePosition => mouse;
        public static bool simulateMouseWithTouches { get; set; } = true;
        public static int touchCount => 0;

        public static Touch GetTouch(int index) => throw new ArgumentOutOfRangeException(nameof(index), "No touch is down.");
        public static bool GetMouseButton(int button) => buttons[button];
        public static bool GetMouseButtonDown(int button) => down[button];
        public static bool GetMouseButtonUp(int button) => up[button];
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;
        public static bool GetButtonDown(string buttonName) => pressed.Contains(buttonName);

        // After each frame: one-frame states end.
        internal static void EndFrame()
        {
            for (int i = 0; i < 3; i++)
                down[i] = up[i] = false;
            pressed.Clear();
        }

        internal static void Reset()
        {
            EndFrame();
            mouse = Vector3.zero;
            for (int i = 0; i < 3; i++)
                buttons[i] = false;
            axes.Clear();
        }
    }
}
