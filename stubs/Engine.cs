// Stand-in for the Unity engine (not Unity itself): time, input, logging, sprites, sound, saved
// preferences and scene loading.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;

        // One fixed frame of 1/50 s.
        public static float deltaTime => 0.02f * timeScale;
    }

    public static class Input
    {
        internal static bool keyDown;
        internal static int buttonDown = -1;

        public static bool anyKeyDown => keyDown || buttonDown >= 0;

        public static bool GetMouseButtonDown(int button) => buttonDown == button;
    }

    public static class Debug
    {
        public static void Log(object message) {
            Console.Error.WriteLine(message);
        }
    }

    /// <summary>
    /// A named blank placeholder for the game's art.
    /// </summary>
    public class Sprite : Object
    {
        public Sprite(string name) {
            this.name = name;
        }
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public void Play() {
            Console.WriteLine("♪ " + name);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// Kept in a small text file beside the program's binaries, so values outlive a run.
    /// </summary>
    public static class PlayerPrefs
    {
        private static readonly string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");

        private static Dictionary<string, int> Read() {
            return File.Exists(file)
                ? File.ReadAllLines(file).Select(line => line.Split('=')).ToDictionary(pair => pair[0], pair => int.Parse(pair[1]))
                : new Dictionary<string, int>();
        }

        public static int GetInt(string key, int defaultValue) {
            return Read().TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value) {
            var values = Read();
            values[key] = value;
            File.WriteAllLines(file, values.Select(pair => pair.Key + "=" + pair.Value));
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    /// <summary>
    /// A load takes effect at the end of the frame (see Host).
    /// </summary>
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) {
            Host.pending = Host.IndexOf(sceneName);
        }

        public static void LoadScene(int sceneBuildIndex) {
            Host.pending = sceneBuildIndex;
        }

        public static Scene GetActiveScene() => Host.active;
    }
}
