// Stand-in for the Unity engine's static services: Time, Debug, Resources, PlayerPrefs (in memory),
// Input, Application, Screen, QualitySettings, Camera and SceneManager. There is no device, window or
// renderer: what would reach one is written to Host.Log.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public static class Debug
    {
        public static void Log(object message) => Host.Log.Add("" + message);
        public static void LogError(object message) => Host.Log.Add("Error: " + message);
        /// <summary>
        /// Both draw calls have empty bodies here, whereas Unity draws the ray or line in the Scene
        /// view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end) { }
    }

    public static class Resources
    {
        public static Object Load(string path) => Host.Load(path);
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in this dictionary and are never written to disk, whereas Unity keeps
        /// PlayerPrefs between runs of the game.
        /// </summary>
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static T Get<T>(string key, T defaultValue) => values.TryGetValue(key, out object v) && v is T t ? t : defaultValue;
        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void SetString(string key, string value) => values[key] = value;
        public static void DeleteKey(string key) => values.Remove(key);
        public static void DeleteAll() => values.Clear();
    }

    public enum KeyCode { Space }

    /// <summary>Axes and buttons pressed by the host; a press counts as down in the next frame only.</summary>
    public class VirtualInput
    {
        readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        readonly Dictionary<string, int> downFrames = new Dictionary<string, int>(), upFrames = new Dictionary<string, int>();
        public float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0f;
        public void SetAxis(string name, float value) => axes[name] = value;
        public bool GetButtonDown(string name) => downFrames.TryGetValue(name, out int f) && f == Time.frameCount;
        public bool GetButtonUp(string name) => upFrames.TryGetValue(name, out int f) && f == Time.frameCount;
        public void SetButtonDown(string name) => downFrames[name] = Time.frameCount + 1;
        public void SetButtonUp(string name) => upFrames[name] = Time.frameCount + 1;
    }

    public static class Input
    {
        /// <summary>The keyboard, pressed by the host.</summary>
        public static VirtualInput virtualInput = new VirtualInput();
        public static float GetAxisRaw(string axisName) => virtualInput.GetAxis(axisName);
        public static bool GetButtonDown(string buttonName) => virtualInput.GetButtonDown(buttonName);
        public static bool GetButtonUp(string buttonName) => virtualInput.GetButtonUp(buttonName);
        public static bool GetKeyUp(KeyCode key) => virtualInput.GetButtonUp(key.ToString());
    }

    public static class Application
    {
        public static string bundleIdentifier => "com.example.game";
        /// <summary>
        /// Points at the system temporary folder, whereas Unity gives a folder of the application's
        /// own that outlives the run.
        /// </summary>
        public static string persistentDataPath => System.IO.Path.GetTempPath().TrimEnd('/');
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Quit, OpenURL and CaptureScreenshot only log their call, whereas Unity closes the
        /// player, opens the address and writes an image file.
        /// </summary>
        public static void Quit() => Debug.Log("Application.Quit");
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL " + url);
        public static void CaptureScreenshot(string filename) => Debug.Log("Application.CaptureScreenshot " + filename);
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class QualitySettings
    {
        static int level;
        public static int GetQualityLevel() => level;
        public static void SetQualityLevel(int index) => level = index;
    }

    public class Camera : Behaviour
    {
        public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        internal static string active = "";
        /// <summary>Takes effect at the end of the frame: every object not kept on load is removed.</summary>
        public static void LoadScene(string sceneName) => Host.LoadScene(sceneName);
        public static Scene GetActiveScene() => new Scene { name = active };
    }
}
