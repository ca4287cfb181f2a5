// Stand-in for UnityEngine's runtime services: Time (advanced by Engine), Input (nothing is
// pressed unless the host says so), Application, Screen, Debug, GUI, PlayerPrefs (in memory for
// the life of the process), Resources (a registry the host fills) and LayerMask.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// Only moves when Engine advances a frame, so it stays fixed within a frame; Unity's
        /// realtimeSinceStartup is wall-clock time that keeps running.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static int frameCount { get; private set; }

        /// <summary>0 freezes game time: scaled timers, Invoke and WaitForSeconds stop.</summary>
        public static float timeScale = 1;

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }

        internal static void ResetClock()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = 0;
            frameCount = 0;
            timeScale = 1;
        }
    }

    public enum KeyCode { None, Escape, UpArrow }

    public static class Input
    {
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static int pressedFrame = -1;

        /// <summary>For the host: the key counts as pressed during the next frame only.</summary>
        public static void PressKey(KeyCode key)
        {
            if (pressedFrame != Time.frameCount + 1)
                keysDown.Clear();
            keysDown.Add(key);
            pressedFrame = Time.frameCount + 1;
        }

        public static bool GetKeyDown(KeyCode key) { return Time.frameCount == pressedFrame && keysDown.Contains(key); }

        internal static void Clear()
        {
            keysDown.Clear();
            pressedFrame = -1;
        }
    }

    public enum RuntimePlatform { LinuxEditor, IPhonePlayer, Android }

    public static class Application
    {
        /// <summary>The game runs as in the editor, where the mobile build's ad and share callbacks do not come.</summary>
        public static RuntimePlatform platform = RuntimePlatform.LinuxEditor;
        public static bool quitRequested { get; internal set; }

        /// <summary>Sends OnApplicationQuit, then the host ends after the frame.</summary>
        public static void Quit()
        {
            // Unity ignores Application.Quit in the editor, yet this stub sends OnApplicationQuit
            // even though platform is LinuxEditor.
            if (quitRequested)
                return;
            quitRequested = true;
            foreach (GameObject go in Engine.SceneObjects())
                go.SendMessage("OnApplicationQuit");
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720 here; in Unity width and height are read-only and report the actual
        /// window or screen size.
        /// </summary>
        public static int width = 1280;
        public static int height = 720;
        public static int sleepTimeout;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Debug
    {
        public static readonly List<string> errors = new List<string>();

        /// <summary>Whether messages are also written to standard output (the host's console).</summary>
        public static bool echo = true;

        public static void Log(object message) { Write(Convert.ToString(message), false); }
        public static void LogError(object message) { Write("Error: " + message, true); }
        public static void LogException(Exception e) { Write("Exception: " + e, true); }

        static void Write(string text, bool isError)
        {
            if (isError)
                errors.Add(text);
            if (echo)
                Console.WriteLine("[log] " + text);
        }

        internal static void Clear()
        {
            errors.Clear();
        }
    }

    /// <summary>Immediate-mode GUI: nothing is drawn.</summary>
    public static class GUI
    {
        public static void Box(Rect position, string text) { }
        public static void Label(Rect position, string text) { }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static void SetInt(string key, int value) { values[key] = value; }
        public static int GetInt(string key, int defaultValue = 0) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0) { object v; return values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static string GetString(string key, string defaultValue = "") { object v; return values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
        public static void DeleteAll() { values.Clear(); }
        public static void Save() { }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>For the host: makes an asset loadable under its Resources path ("Sounds/Call/Player-Call-Sound_0").</summary>
        public static void Register(string path, Object asset)
        {
            assets[path] = asset;
            if (string.IsNullOrEmpty(asset.name))
                asset.name = path.Substring(path.LastIndexOf('/') + 1);
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        /// <summary>A component type loads that component of the prefab registered under the path.</summary>
        public static Object Load(string path, Type type)
        {
            Object asset;
            return assets.TryGetValue(path, out asset) ? As(asset, type) : null;
        }

        public static T[] LoadAll<T>(string folder) where T : Object
        {
            string prefix = folder.TrimEnd('/') + "/";
            return assets.Where(p => p.Key.StartsWith(prefix)).Select(p => As(p.Value, typeof(T))).Where(a => a != null).Cast<T>().ToArray();
        }

        static Object As(Object asset, Type type)
        {
            if (type.IsInstanceOfType(asset))
                return asset;
            GameObject go = asset as GameObject;
            return go != null && typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;
        }

        /// <summary>
        /// Unloads nothing here; in Unity this frees assets that are no longer referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

        internal static void Clear() { assets.Clear(); }
    }

    public struct LayerMask
    {
        static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        public int value;

        /// <summary>
        /// An unknown name is appended and gets a new index here; Unity's NameToLayer returns -1
        /// for a layer that is not defined.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            if (!names.Contains(layerName))
                names.Add(layerName);
            return names.IndexOf(layerName);
        }

        public static implicit operator int(LayerMask mask) { return mask.value; }
    }
}
