// Stand-in for the Unity engine: input, screen, player prefs and the plain components of the game's objects.
// No renderer, sound or device is rebuilt: cameras, textures, animators and audio only keep their values.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text.Json;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>
    /// The device's input, as the host sets it.
    /// </summary>
    public static class Input
    {
        public static Touch[] touches = new Touch[0];
        public static Vector3 mousePosition, acceleration;
        public static bool[] mouseButtons = new bool[3];
        public static Dictionary<string, float> axes = new Dictionary<string, float>();

        public static int touchCount { get { return touches.Length; } }
        public static bool GetMouseButton(int button) { return mouseButtons[button]; }
        /// <summary>
        /// Returns the held state in every frame, unlike Unity, where GetMouseButtonDown is true
        /// only in the frame the button was pressed.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return mouseButtons[button]; }
        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out var value) ? value : 0; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        public static int width = 1280, height = 720, sleepTimeout;
    }

    /// <summary>
    /// Kept in a plain file beside the program, so that they last from one run to the next.
    /// </summary>
    public static class PlayerPrefs
    {
        static readonly string path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json");
        static Dictionary<string, string> prefs = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();

        public static bool HasKey(string key) { return prefs.ContainsKey(key); }
        public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }

        public static float GetFloat(string key, float defaultValue = 0)
        {
            return prefs.TryGetValue(key, out var text) && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var value) ? value : defaultValue;
        }

        public static void DeleteAll()
        {
            prefs.Clear();
            File.Delete(path);
        }

        static void Set(string key, string value)
        {
            prefs[key] = value;
            File.WriteAllText(path, JsonSerializer.Serialize(prefs));
        }
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
    }

    public class Animator : Component
    {
        /// <summary>
        /// An empty body, so no trigger is set, unlike Unity, where SetTrigger sets the named
        /// trigger parameter of the controller.
        /// </summary>
        public void SetTrigger(string name)
        {
        }
    }

    public class AudioSource : Component
    {
        public float volume = 1;
        public bool isPlaying;

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Camera : Component
    {
        public static Camera main;
        public float fieldOfView = 60;

        public Camera()
        {
            // Each new camera replaces main, unlike Unity, where Camera.main is the first enabled
            // camera tagged MainCamera.
            main = this;
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            // No projection is applied and the point is treated as a local offset. Unity instead
            // maps screen pixels through the camera's projection, with z as the distance.
            return transform.position + transform.rotation * position;
        }
    }

    public class Rigidbody : Component
    {
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;

        internal bool Contains(Vector3 point)
        {
            var local = Quaternion.Inverse(transform.rotation) * (point - transform.position) - center;
            return Math.Abs(local.x) <= size.x / 2 && Math.Abs(local.y) <= size.y / 2 && Math.Abs(local.z) <= size.z / 2;
        }
    }

    public enum TextureFormat { RGB24 }

    /// <summary>
    /// Nothing is drawn, so a texture stays blank; it still encodes as a real PNG image.
    /// </summary>
    public class Texture2D : Object
    {
        public int width, height;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height)
        {
        }

        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public void Apply()
        {
        }

        public byte[] EncodeToPNG()
        {
            var pixels = new MemoryStream();
            using (var zlib = new ZLibStream(pixels, CompressionLevel.Fastest))
                for (int row = 0; row < height; row++)
                    zlib.Write(new byte[1 + width * 3]);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new MemoryStream();
            Write(header, width);
            Write(header, height);
            header.Write(new byte[] { 8, 2, 0, 0, 0 });
            Chunk(png, "IHDR", header.ToArray());
            Chunk(png, "IDAT", pixels.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(Stream png, string type, byte[] data)
        {
            var body = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++)
                body[i] = (byte)type[i];
            data.CopyTo(body, 4);
            uint crc = 0xFFFFFFFF;
            foreach (var b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                    crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
            }
            crc ^= 0xFFFFFFFF;
            Write(png, data.Length);
            png.Write(body);
            Write(png, (int)crc);
        }

        static void Write(Stream stream, int value)
        {
            stream.Write(new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value });
        }
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // Returns an empty sprite that ignores its arguments, unlike Unity, which builds it
            // from the texture region and pivot.
            return new Sprite();
        }
    }
}
