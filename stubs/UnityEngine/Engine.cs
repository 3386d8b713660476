// Stand-in for the Unity engine: time, screen, input, logging, resources and scene loading.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size and density are fixed here, whereas Unity reports the real device.
        /// </summary>
        public static int height => 1920;
        public static float dpi => 480f;
    }

    public static class Application
    {
        public static string persistentDataPath { get; set; }

        /// <summary>
        /// This stub writes "open URL" to the host output instead of opening the address as Unity
        /// does.
        /// </summary>
        public static void OpenURL(string url) => Player.output.WriteLine("open " + url);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);

        public static void LogException(Exception exception) => Console.Error.WriteLine(exception);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
        static string Folder => Path.Combine(AppContext.BaseDirectory, "Resources");

        // A prefab that the host built, served under a resource path.
        public static void Register(string path, Object asset) => registered[path] = asset;

        public static Object Load(string path)
        {
            if (registered.TryGetValue(path, out Object asset)) return asset;
            string file = Path.Combine(Folder, path);
            if (File.Exists(file + ".txt")) return new TextAsset { name = path, text = File.ReadAllText(file + ".txt") };
            return Load<Sprite>(path);
        }

        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) != typeof(Sprite)) return Load(path) as T;
            string file = Path.Combine(Folder, path + ".png");
            if (!File.Exists(file)) return null;
            byte[] png = File.ReadAllBytes(file);
            // Width and height are read big-endian from a PNG's IHDR header at bytes 16 and 20.
            return new Sprite(path, ReadInt(png, 16), ReadInt(png, 20)) as T;
        }

        static int ReadInt(byte[] b, int at) => b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3];
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Sprite : Object
    {
        public Rect rect { get; }

        public Sprite(string name, float width, float height)
        {
            this.name = name;
            rect = new Rect(0, 0, width, height);
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    public static class Input
    {
        public static int touchCount => Player.touches.Length;

        public static Touch GetTouch(int index) => Player.touches[index];
    }

    public class YieldInstruction
    {
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Player.LoadScene(sceneName);

        public static AsyncOperation LoadSceneAsync(string sceneName) => Player.LoadSceneAsync(sceneName);
    }
}
