// Stand-in for UnityEngine.Time, Debug, Application and UnityEngine.SceneManagement (Unity engine):
// scaled game time, console logging, and scene loads that the loop carries out at the end of a frame.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        private static float scale = 1f;

        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float timeScale
        {
            get { return scale; }
            set { scale = Math.Max(0f, value); }
        }

        internal static void Advance(float seconds)
        {
            unscaledDeltaTime = seconds;
            unscaledTime += seconds;
            deltaTime = seconds * scale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            scale = 1f;
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            time = 0f;
            unscaledTime = 0f;
        }
    }

    public static class Debug
    {
        // A line logged again within two frames is a repeat (fixed steps skip frames): repeats are
        // counted, not printed, and the count is printed once the line stops coming.
        private static readonly Dictionary<string, int> lastFrame = new Dictionary<string, int>();
        private static readonly Dictionary<string, int> repeats = new Dictionary<string, int>();

        public static void Log(object message)
        {
            Write(message == null ? "Null" : message.ToString());
        }

        public static void LogWarning(object message)
        {
            Write("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Write("Error: " + message);
        }

        /// <summary>
        /// The body is empty, so nothing is drawn. Unity draws the ray in the Scene view for the
        /// given duration.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 direction, Color color, float duration)
        {
        }

        private static void Write(string line)
        {
            int frame = Engine.FrameCount;
            if (lastFrame.TryGetValue(line, out int seen) && seen >= frame - 2)
            {
                repeats[line] = repeats.GetValueOrDefault(line) + 1;
            }
            else
            {
                Console.WriteLine(line);
            }
            lastFrame[line] = frame;
        }

        internal static void EndFrame()
        {
            int frame = Engine.FrameCount;
            foreach (KeyValuePair<string, int> entry in new List<KeyValuePair<string, int>>(lastFrame))
            {
                if (entry.Value < frame - 2)
                {
                    Flush(entry.Key);
                    lastFrame.Remove(entry.Key);
                }
            }
        }

        public static void FlushRepeats()
        {
            foreach (string line in new List<string>(repeats.Keys))
            {
                Flush(line);
            }
            lastFrame.Clear();
        }

        private static void Flush(string line)
        {
            if (repeats.Remove(line, out int count))
            {
                Console.WriteLine("(" + count + " more times in following frames: " + line + ")");
            }
        }
    }

    public static class Application
    {
        public static bool isPlaying
        {
            // This is fixed at true. Unity reports false in the Editor outside Play mode.
            get { return true; }
        }

        // PERSISTENT_DATA_PATH points saves elsewhere (the tests use a temporary folder).
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GameSaves");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void Quit()
        {
            // This only raises a flag for the loop to read. In Unity, Quit closes the running
            // player itself.
            Engine.QuitRequested = true;
        }

        public static void OpenURL(string url)
        {
            // The link is printed, not opened in a browser as Unity does.
            Console.WriteLine("OpenURL: " + url);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        public int buildIndex;
        public string name;

    }

    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.RequestScene(sceneBuildIndex);
        }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            // The mode is ignored, so an Additive request is handled like Single. In Unity, an
            // additive load keeps the scenes already open.
            Engine.RequestScene(sceneBuildIndex);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            Engine.RequestScene(Engine.SceneIndex(sceneName));
        }

        public static Scene GetActiveScene()
        {
            return new Scene { buildIndex = Engine.ActiveSceneIndex, name = Engine.ActiveSceneName };
        }
    }
}
