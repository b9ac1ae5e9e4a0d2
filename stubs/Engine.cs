// Stand-in of the rest of the Unity engine that the game calls: Time, Debug, Application,
// PlayerPrefs, Input, WaitForSeconds, Sprite, audio and the inspector attributes. Not Unity.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height) { }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }

        // Game time, in double so that long sessions keep their precision.
        internal static double clock;

        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        /// <summary>Stand-in only: where logs go (nowhere unless the host sets it).</summary>
        public static TextWriter output = TextWriter.Null;

        /// <summary>Stand-in only: every exception a script threw, as Unity's console would show.</summary>
        public static readonly List<Exception> exceptions = new List<Exception>();

        public static void Log(object message) { output.WriteLine(message); }

        public static void LogException(Exception exception)
        {
            exceptions.Add(exception);
            output.WriteLine(exception);
        }
    }

    public static class Application
    {
        /// <summary>Set by the host (or a test): the folder of the save and the preferences.</summary>
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "hospital");
    }

    /// <summary>Kept in a file in Application.persistentDataPath, so preferences outlive a restart.</summary>
    public static class PlayerPrefs
    {
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, int> Read()
        {
            var values = new Dictionary<string, int>();
            if (File.Exists(FilePath))
                foreach (string line in File.ReadAllLines(FilePath))
                {
                    int cut = line.LastIndexOf('=');
                    values[line.Substring(0, cut)] = int.Parse(line.Substring(cut + 1));
                }
            return values;
        }

        public static int GetInt(string key, int defaultValue)
        {
            return Read().TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Dictionary<string, int> values = Read();
            values[key] = value;
            var lines = new List<string>();
            foreach (var pair in values) lines.Add(pair.Key + "=" + pair.Value);
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, lines);
        }
    }

    /// <summary>The mouse, as the host sets it.</summary>
    public static class Input
    {
        public static bool mouseHeld;
        public static Vector3 mousePosition;
        static bool heldLastFrame, pressedThisFrame;

        internal static void BeginFrame()
        {
            pressedThisFrame = mouseHeld && !heldLastFrame;
            heldLastFrame = mouseHeld;
        }

        public static bool GetMouseButtonDown(int button) { return pressedThisFrame; }

        public static bool GetMouseButton(int button) { return mouseHeld; }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>A blank placeholder: the art is not part of this code.</summary>
    public class Sprite : Object { }

    /// <summary>A blank placeholder sound.</summary>
    public class AudioClip : Object { }

    /// <summary>A device stand-in: it only records what it plays.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public AudioClip lastPlayedOneShot;

        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }

        public void Stop() { isPlaying = false; }

        public void PlayOneShot(AudioClip oneShot) { lastPlayedOneShot = oneShot; }
    }
}
