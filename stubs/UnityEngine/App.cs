// Plain stand-in for the Unity engine (Time, Application, Screen, QualitySettings, Debug, Gizmos)
// so the game's scripts can run without it.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        internal static float m_Time, m_DeltaTime, m_LevelLoadTime;
        internal static int frameCount;

        public static float time => m_Time;
        public static float deltaTime => m_DeltaTime;
        public static float fixedDeltaTime => 0.02f;
        public static float timeSinceLevelLoad => m_Time - m_LevelLoadTime;

        internal static void Reset()
        {
            m_Time = m_DeltaTime = m_LevelLoadTime = 0f;
            frameCount = 0;
        }
    }

    public static class Application
    {
        static string dataPath;

        public static bool isEditor => false;
        public static bool runInBackground { get; set; }

        // From UNITY_PERSISTENT_DATA_PATH, else a folder under the home; made if missing.
        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                {
                    string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                    if (string.IsNullOrEmpty(path))
                        path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".chickenfarm");
                    Directory.CreateDirectory(path);
                    dataPath = path;
                }
                return dataPath;
            }
        }

        internal static void Reset() { dataPath = null; runInBackground = false; }

        // The player stops after this frame; the scripts hear OnApplicationQuit.
        public static void Quit()
        {
            if (Engine.QuitRequested)
                return;
            Engine.QuitRequested = true;
            World.Broadcast("OnApplicationQuit");
        }
    }

    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class QualitySettings
    {
        // What a new run starts with (Engine.Reset puts it back)
        internal const float StartShadowDistance = 150f;

        public static float shadowDistance { get; set; } = StartShadowDistance;
    }

    public static class Debug
    {
        // Log goes to standard output, errors to standard error, as the player's console.
        public static void Log(object message) => Console.Out.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    // Nothing is drawn here; the colour is kept.
    public static class Gizmos
    {
        public static Color color { get; set; } = new Color(1, 1, 1, 1);
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
