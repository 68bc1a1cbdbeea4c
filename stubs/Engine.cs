// Plain stand-in for the Unity engine: the player's own part (scene registry, frame loop, input), which the start
// program (play/) and the tests drive, so the game's scripts can run without Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Engine
    {
        // Seconds of game time one Frame() takes.
        const float FrameTime = 0.05f;

        // Set by Application.Quit.
        public static bool QuitRequested;

        // Exceptions thrown by the scripts' messages (printed to stderr as they happen).
        public static readonly List<Exception> Exceptions = new List<Exception>();

        // A scene of the build: build creates its objects in code.
        public static void RegisterScene(int buildIndex, string name, Action build) => World.registry[name] = (buildIndex, build);

        public static bool HasScene(string nameOrIndex) => World.Resolve(nameOrIndex, out _);

        // What the player does at start: the scene (by name or build index) replaces all others, at once.
        public static void LoadScene(string nameOrIndex) => World.LoadNow(nameOrIndex, SceneManagement.LoadSceneMode.Single);

        // One frame of FrameTime seconds.
        public static void Frame() => World.Frame(FrameTime);

        // Frames until that much game time has passed.
        public static void Run(float seconds)
        {
            float end = Time.time + seconds;
            while (Time.time < end - FrameTime * 0.5f)
                Frame();
        }

        // Ends the session, unloads everything and clears the stand-in's state (for tests); PlayerPrefs are read again from disk.
        // The registered scenes stay.
        public static void Reset()
        {
            // The running session ends as the player's does (scripts stop their threads on OnApplicationQuit).
            Application.Quit();
            World.Reset();
            Time.Reset();
            Input.Reset();
            Application.Reset();
            QualitySettings.shadowDistance = QualitySettings.StartShadowDistance;
            PlayerPrefs.Reload();
            QuitRequested = false;
            Exceptions.Clear();
            Physics.Reset();
            Camera.All.Clear();
            Cinemachine.CinemachineVirtualCameraBase.All.Clear();
            EventSystems.EventSystem.All.Clear();
        }

        // A prefab asset: a template for Instantiate that gets no messages and is not found by Find.
        // Build its children under it (SetParent) before adding their components.
        public static GameObject Prefab(string name)
        {
            GameObject go = new GameObject(name);
            go.isAsset = true;
            return go;
        }

        // Live objects of the loaded scenes, active or not, in creation order (play's click and screen).
        public static IEnumerable<GameObject> Objects()
        {
            foreach (GameObject go in World.LiveObjects())
            {
                if (!go.IsAsset)
                    yield return go;
            }
        }

        #region Input

        public static void SetMousePosition(Vector3 position) => Input.mouse = position;

        // Down and up are seen for the frame that follows.
        public static void SetMouseButton(int button, bool pressed)
        {
            if (pressed && !Input.buttons[button])
                Input.down[button] = true;
            if (!pressed && Input.buttons[button])
                Input.up[button] = true;
            Input.buttons[button] = pressed;
        }

        public static void SetAxis(string axis, float value) => Input.axes[axis] = value;

        // GetButtonDown is true for the next frame.
        public static void PressButton(string button) => Input.pressed.Add(button);

        #endregion
    }
}
