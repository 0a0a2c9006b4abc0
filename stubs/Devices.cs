// Stand-in for Unity's platform services and UI parts: saved prefs, input, camera, video, audio, images and buttons.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using StbImageSharp;

namespace UnityEngine
{
    /// Kept in the text file that PLAYERPREFS names (default playerprefs.txt), one "key<TAB>value" a line.
    public static class PlayerPrefs
    {
        internal static Dictionary<string, string> values;
        static string path => Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "playerprefs.txt";
        static Dictionary<string, string> Values => values ??= File.Exists(path)
            ? File.ReadAllLines(path).Select(l => l.Split('\t', 2)).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();
        public static int GetInt(string key) => int.TryParse(GetString(key), out int value) ? value : 0;
        public static string GetString(string key) => Values.TryGetValue(key, out string value) ? value : "";
        public static void SetInt(string key, int value) => SetString(key, value.ToString());
        public static void SetString(string key, string value)
        {
            Values[key] = value;
            // Every set rewrites the whole file at once, whereas Unity keeps changes in memory
            // until PlayerPrefs.Save or quitting.
            File.WriteAllLines(path, Values.Select(p => p.Key + "\t" + p.Value));
        }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier => File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    public enum KeyCode { F11 }

    public static class Input
    {
        public static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        public static bool GetKey(KeyCode key) => held.Contains(key);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static bool runInBackground;
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed portrait size in writable fields; Unity's Screen.width and height are read-only
        /// and report the real window.
        /// </summary>
        public static int width = 1080, height = 1920;
    }

    public class AudioSource : MonoBehaviour
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true from here on without any clip; in Unity it turns false when no clip
        /// plays or the clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public struct Color32
    {
        public byte r, g, b, a;
    }

    public struct WebCamDevice
    {
        public string name;
    }

    /// The camera sees the PNG or JPEG picture that WEBCAM names, read again at each Play().
    public class WebCamTexture : Texture
    {
        static string path => Environment.GetEnvironmentVariable("WEBCAM");
        byte[] pixels;
        public bool isPlaying { get; private set; }
        public bool videoVerticallyMirrored => false;
        public int videoRotationAngle => 0;
        public static WebCamDevice[] devices => File.Exists(path) ? new[] { new WebCamDevice { name = Path.GetFileName(path) } } : new WebCamDevice[0];
        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight) => name = deviceName;
        public void Play()
        {
            var image = ImageResult.FromMemory(File.ReadAllBytes(path), ColorComponents.RedGreenBlueAlpha);
            (pixels, width, height, isPlaying) = (image.Data, image.Width, image.Height, true);
        }
        public void Stop() => isPlaying = false;
        public Color32[] GetPixels32() => MemoryMarshal.Cast<byte, Color32>(pixels).ToArray();
    }
}

namespace UnityEngine.Video
{
    /// Decodes nothing: Prepare() finishes on the next frame.
    public class VideoPlayer : MonoBehaviour
    {
        int preparedAt = -1;
        public bool isPrepared => preparedAt >= 0 && Player.frameCount > preparedAt;
        public Texture texture => isPrepared ? new Texture { name = "Video" } : null;
        public bool isPlaying { get; private set; }
        public void Prepare() => preparedAt = Player.frameCount;
        public void Play() => isPlaying = true;
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }

    public class RawImage : MonoBehaviour
    {
        public Texture texture;
        /// <summary>
        /// Gives the plain Transform, where Unity's RawImage returns a RectTransform.
        /// </summary>
        public Transform rectTransform => transform;
    }

    public class AspectRatioFitter : MonoBehaviour
    {
        public float aspectRatio;
    }

    /// Pressed by the host when a typed line names it.
    public class Button : MonoBehaviour
    {
        public Action onClick;
    }
}
