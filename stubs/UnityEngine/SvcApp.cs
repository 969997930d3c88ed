// Stand-in for the Unity engine's Screen, Cursor and Application: settable state; Quit and OpenURL are recorded for the host.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum CursorLockMode { None, Locked, Confined }
    public enum CursorMode { Auto, ForceSoftware }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
        /// <summary>Host: the texture last given to SetCursor (null = system cursor).</summary>
        public static Texture2D texture { get; private set; }
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) => Cursor.texture = texture;
    }

    public static class Application
    {
        /// <summary>Host: settable build version.</summary>
        public static string version { get; set; } = "1.0";
        public static string dataPath => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "FenneFen")).FullName;
        /// <summary>Host: true once a script called Quit (the process keeps running).</summary>
        public static bool QuitRequested { get; set; }
        /// <summary>Host: every URL the scripts asked to open, in order.</summary>
        public static readonly List<string> OpenedURLs = new List<string>();
        public static void Quit() => QuitRequested = true;
        public static void OpenURL(string url) => OpenedURLs.Add(url);
    }
}
