// A plain stand-in for the game engine (Unity): its value types, maths, screen, canvas and
// resources, holding only the members that the project's scripts, the example and the tests call.
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public static Vector3 one => new Vector3(1f, 1f, 1f);

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public struct Color32
    {
        public byte r;
        public byte g;
        public byte b;
        public byte a;

        public static implicit operator Color32(Color c)
        {
            return new Color32 { r = ToByte(c.r), g = ToByte(c.g), b = ToByte(c.b), a = ToByte(c.a) };
        }

        static byte ToByte(float value)
        {
            return (byte)System.Math.Round(Mathf.Clamp01(value) * 255f);
        }
    }

    public static class Mathf
    {
        public static float Clamp01(float value)
        {
            return value < 0f ? 0f : value > 1f ? 1f : value;
        }

        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Clamp01(t);
        }
    }

    public static class Random
    {
        static readonly System.Random s_Random = new System.Random();

        /// <summary>
        /// A whole number from minInclusive up to, but not including, maxExclusive.
        /// </summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            return s_Random.Next(minInclusive, maxExclusive);
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class LayerMask
    {
        static readonly string[] s_BuiltinLayers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        public static int NameToLayer(string layerName)
        {
            return System.Array.IndexOf(s_BuiltinLayers, layerName);
        }
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay,
    }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public bool pixelPerfect;
        public int sortingOrder;
    }

    public class Sprite : Object
    {
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    /// <summary>
    /// Reads real files under a folder: .csv and .txt load as TextAsset, image files as a Sprite
    /// named after the file.
    /// </summary>
    public static class Resources
    {
        /// <summary>
        /// The folder that holds the resources, a setting of the stand-in.
        /// </summary>
        public static string folder = "Resources";

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(folder, path);
            if (!Directory.Exists(dir)) return new T[0];

            return Directory.GetFiles(dir).OrderBy(f => f, System.StringComparer.Ordinal).Select(Load).OfType<T>().ToArray();
        }

        /// <summary>
        /// path names a file without its extension; the loader finishes one request a frame, in the
        /// order they were made, so one made with none waiting is done from the next frame on.
        /// </summary>
        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            string dir = Path.Combine(folder, Path.GetDirectoryName(path));
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            return new ResourceRequest(file == null ? null : Load(file) as T);
        }

        static Object Load(string file)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".csv":
                case ".txt":
                    return new TextAsset { name = name, text = File.ReadAllText(file) };
                case ".png":
                case ".jpg":
                    return new Sprite { name = name };
                default:
                    return null;
            }
        }
    }

    public class ResourceRequest
    {
        internal static int s_LastFrame = -1;
        readonly int m_Frame = s_LastFrame = System.Math.Max(Time.frameCount, s_LastFrame + 1);

        public Object asset { get; }
        public bool isDone => Time.frameCount > m_Frame;

        internal ResourceRequest(Object asset)
        {
            this.asset = asset;
        }
    }
}
