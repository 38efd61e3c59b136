// Stand-in for Unity's runtime services (UnityEngine): Time, Debug, Application, Screen, Input,
// PlayerPrefs kept in a file, Resources, audio that prints what plays, scenes, layers and the
// attributes the scripts carry.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>A game clock in fixed steps of Engine.frameTime, the same on every run.</summary>
    public static class Time
    {
        internal static float deltaTime_;
        public static float timeScale = 1;
        public static float time { get { return (float)Engine.time; } }
        public static float deltaTime { get { return deltaTime_; } }
        public static float unscaledTime { get { return (float)Engine.unscaledTime; } }
        public static float unscaledDeltaTime { get { return Engine.frameTime; } }
        public static float realtimeSinceStartup { get { return (float)Engine.unscaledTime; } }
        public static float fixedTime { get { return (float)Engine.time; } }
        public static int frameCount { get { return Engine.frameCount; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Print("log: " + message); }
        public static void LogWarning(object message) { Engine.Print("warning: " + message); }
        public static void LogError(object message) { Engine.Print("error: " + message); }
        public static void LogException(Exception exception) { Engine.Print("exception: " + exception); }
    }

    public enum SystemLanguage { English, Russian, Unknown }

    public static class Application
    {
        /// <summary>From the machine's locale: LC_ALL, LC_MESSAGES or LANG.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                string lang = new[] { "LC_ALL", "LC_MESSAGES", "LANG" }.Select(Environment.GetEnvironmentVariable).FirstOrDefault(x => !string.IsNullOrEmpty(x)) ?? "";
                return lang.StartsWith("ru") ? SystemLanguage.Russian : lang.StartsWith("en") ? SystemLanguage.English : SystemLanguage.Unknown;
            }
        }

        public static void OpenURL(string url) { Engine.Print("open url: " + url); }

        public static void Quit()
        {
            Engine.Print("application: quit");
            Engine.QuitRequested = true;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int sleepTimeout = SleepTimeout.SystemSetting;
        /// <summary>Set by the host.</summary>
        public static float dpi;
    }

    public enum KeyCode { None = 0, Escape = 27 }

    public static class Input
    {
        /// <summary>True in the frame in which the host released the key.</summary>
        public static bool GetKeyUp(KeyCode key) { return Engine.keysUp.Contains(key); }
    }

    /// <summary>Kept in a JSON file at <see cref="path"/>, written on every change.</summary>
    public static class PlayerPrefs
    {
        /// <summary>The file; a setting of the host (default: playerprefs.json in the working folder, or $PLAYERPREFS).</summary>
        public static string path = Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "playerprefs.json";
        static string loadedPath;
        static Dictionary<string, JsonElement> data;

        static Dictionary<string, JsonElement> Data
        {
            get
            {
                if (data == null || loadedPath != path)
                {
                    loadedPath = path;
                    data = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path)) : new Dictionary<string, JsonElement>();
                }
                return data;
            }
        }

        static void Set(string key, object value)
        {
            Data[key] = JsonSerializer.SerializeToElement(value);
            File.WriteAllText(path, JsonSerializer.Serialize(data));
        }

        public static bool HasKey(string key) { return Data.ContainsKey(key); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static int GetInt(string key, int defaultValue = 0) { return HasKey(key) ? Data[key].GetInt32() : defaultValue; }
        public static void SetString(string key, string value) { Set(key, value); }
        public static string GetString(string key, string defaultValue = "") { return HasKey(key) ? Data[key].GetString() : defaultValue; }
        public static void DeleteAll()
        {
            data = new Dictionary<string, JsonElement>();
            loadedPath = path;
            File.Delete(path);
        }
    }

    public static class Resources
    {
        /// <summary>Live objects of the type, inactive ones and assets too.</summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object { return Engine.Find<T>(true).ToArray(); }

        /// <summary>An AudioClip from src/Resources/PATH.wav beside the program, or null when absent.</summary>
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".wav");
            if (typeof(T) != typeof(AudioClip) || !File.Exists(file)) return null;
            byte[] wav = File.ReadAllBytes(file);
            // The header's byte rate (at 28) and the data chunk's size (at 40) give the length.
            float length = BitConverter.ToInt32(wav, 40) / (float)BitConverter.ToInt32(wav, 28);
            return new AudioClip { name = Path.GetFileName(path), length = length } as T;
        }

        public static T GetBuiltinResource<T>(string path) where T : Object, new() { return new T { name = path }; }
    }

    public sealed class AudioClip : Object
    {
        public float length;
    }

    /// <summary>The speaker's stand-in: each Play prints the clip's name.</summary>
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool playOnAwake = true, loop, mute;
        public float volume = 1, pitch = 1;
        double playingUntil = -1;

        public bool isPlaying { get { return playingUntil >= 0 && (loop || Engine.unscaledTime < playingUntil); } }

        public void Play()
        {
            Engine.Print("sound: " + (clip != null ? clip.name : "(no clip)") + (mute ? " (muted)" : ""));
            playingUntil = Engine.unscaledTime + (clip != null ? clip.length : 0);
        }
        public void Stop() { playingUntil = -1; }
        public void Pause() { playingUntil = -1; }
    }

    public static class LayerMask
    {
        /// <summary>Unity's built-in layers; the host adds the project's own from 8 on.</summary>
        public static readonly string[] layerNames = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" };
        public static int NameToLayer(string layerName) { return Array.IndexOf(layerNames, layerName); }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class PropertyAttribute : Attribute { }
    public class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    public class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
    public class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
    public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    public class DisallowMultipleComponent : Attribute { }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>At the end of the frame, with the builder the host registered.</summary>
        public static void LoadScene(int sceneBuildIndex) { Engine.LoadScene(sceneBuildIndex); }
    }
}
