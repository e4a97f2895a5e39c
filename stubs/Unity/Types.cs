// Stand-in for the rest of the Unity engine that the game's scripts call: math and colour
// values, textures (PNG through BigGustave), sprites, Resources, PlayerPrefs, Application,
// Debug, Time, Input, Random, Screen, Handheld, AudioSource, WWW (real HTTP GET) and the
// AndroidJavaClass bridge (answered for the image picker's Java class).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using BigGustave;
using Stubs;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public float left => x;
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color black => new Color(0, 0, 0);
        public static Color white => new Color(1, 1, 1);
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        internal Color32[] pixels = new Color32[0];

        internal void Resize(int w, int h)
        {
            width = w; height = h;
            pixels = new Color32[w * h];
        }

        internal void CopyScaled(Texture from)
        {
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                    pixels[y * width + x] = from.pixels[y * from.height / height * from.width + x * from.width / width];
        }
    }

    public enum TextureFormat { RGB24 }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { Resize(width, height); }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

        public bool LoadImage(byte[] data)
        {
            Png png;
            // Only PNG data loads; Unity's LoadImage also reads JPG.
            try { png = Png.Open(data); }
            catch (Exception) { return false; }
            Resize(png.Width, png.Height);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    var p = png.GetPixel(x, y);
                    // Row 0 here is the PNG's top row, while Unity counts texture rows from the
                    // bottom.
                    pixels[y * width + x] = new Color32(p.R, p.G, p.B, p.A);
                }
            return true;
        }

        public byte[] EncodeToPNG()
        {
            var builder = PngBuilder.Create(width, height, true);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    var c = pixels[y * width + x];
                    builder.SetPixel(new Pixel(c.r, c.g, c.b, c.a, false), x, y);
                }
            using var stream = new MemoryStream();
            builder.Save(stream);
            return stream.ToArray();
        }

        /// <summary>Copies the active render texture's pixels in.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            // Reads only RenderTexture.active's pixel array, so with no active render texture this
            // throws, where Unity reads the screen.
            var from = RenderTexture.active;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    pixels[(destY + y) * width + destX + x] = from.pixels[((int)source.y + y) * from.width + (int)source.x + x];
        }

        public void Apply() { }
    }

    public enum RenderTextureFormat { Default }
    public enum RenderTextureReadWrite { Linear }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format, RenderTextureReadWrite readWrite)
        {
            var rt = new RenderTexture();
            rt.Resize(width, height);
            return rt;
        }
        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest)
        {
            // Picks the nearest source pixel with no filtering: a 6x4 source into a 3x2 target
            // gives each target pixel (x, y) the source pixel (2x, 2y), where Unity draws on the
            // GPU with the texture's filter mode.
            dest.CopyScaled(source);
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; internal set; }
        /// <summary>
        /// Rect, pivot and pixels per unit are ignored; the sprite always shows the whole texture.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
            new Sprite { texture = texture, name = texture.name ?? "picture" };
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    /// <summary>Reads the Resources folder copied beside the game's assembly; names match in any case, as in Unity.</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(TextAsset)) ?? Load(path, typeof(Sprite));

        static Object Load(string path, Type type)
        {
            // Only .xml text assets and .png sprites in the top Resources folder are found, so a
            // path with a subfolder gives null; Unity accepts other text extensions and
            // subfolders.
            var extension = type == typeof(TextAsset) ? ".xml" : ".png";
            var file = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources"))
                .FirstOrDefault(f => string.Equals(Path.GetFileName(f), path + extension, StringComparison.OrdinalIgnoreCase));
            if (file == null) return null;
            var name = Path.GetFileNameWithoutExtension(file);
            if (type == typeof(TextAsset)) return new TextAsset { name = name, text = File.ReadAllText(file) };
            var texture = new Texture2D(1, 1) { name = name };
            texture.LoadImage(File.ReadAllBytes(file));
            return new Sprite { texture = texture, name = name };
        }
    }

    /// <summary>Kept in a file in the data folder, so a restart keeps them.</summary>
    public static class PlayerPrefs
    {
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, int> Read() => File.Exists(FilePath)
            ? File.ReadAllLines(FilePath).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key) => Read().TryGetValue(key, out var v) ? v : 0;
        public static void SetInt(string key, int value)
        {
            var all = Read();
            // Each SetInt writes the file at once; Unity keeps changes in memory until Save or
            // quit.
            all[key] = value;
            File.WriteAllLines(FilePath, all.Select(p => p.Key + "=" + p.Value));
        }
        public static void DeleteAll() => File.Delete(FilePath);
    }

    public enum RuntimePlatform { Android, IPhonePlayer, OSXPlayer }

    public static class Application
    {
        public static string persistentDataPath = Path.GetTempPath();
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static int targetFrameRate;
        public static void OpenURL(string url) => Host.Report("open " + url);
        public static void Quit() => Host.Report("quit");
    }

    public static class Debug
    {
        public static bool verbose;
        /// <summary>
        /// Prints only when verbose is set; Unity always logs.
        /// </summary>
        public static void Log(object message) { if (verbose) Console.WriteLine(message); }
        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    public static class Time
    {
        public static float deltaTime = 1f / 30;
        public static float time;
    }

    public enum KeyCode { Escape }

    public class Input
    {
        public static bool GetKey(KeyCode key) => Host.keysHeld.Contains(key);
        public static bool GetKeyDown(KeyCode key) => Host.keysDown.Contains(key);
    }

    public static class Mathf
    {
        public static float Floor(float f) => (float)Math.Floor(f);
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Screen
    {
        public static int width = 1080, height = 1920;
    }

    public static class Handheld
    {
        public static void StartActivityIndicator() { }
        public static void StopActivityIndicator() { }
    }

    public class AudioSource : Behaviour
    {
        public void Play() => Host.Report("sound " + name);
    }

    public class CanvasRenderer : Component { }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>A real HTTP GET; HttpClient's standard proxy setting (http_proxy) points it.</summary>
    public class WWW
    {
        readonly Task<byte[]> download;
        public WWW(string url)
        {
            download = Task.Run(async () =>
            {
                using var client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
                return await client.GetByteArrayAsync(url);
            });
        }
        /// <summary>
        /// Unity's WWW has no ten-second limit; a download that does not end in time leaves bytes
        /// empty.
        /// </summary>
        internal void Wait() { try { download.Wait(TimeSpan.FromSeconds(10)); } catch (AggregateException) { } }
        public bool isDone => download.IsCompleted;
        public string error => download.IsFaulted ? download.Exception.InnerException.Message : null;
        public byte[] bytes { get { Wait(); return download.IsCompletedSuccessfully ? download.Result : new byte[0]; } }
        public string text => System.Text.Encoding.UTF8.GetString(bytes);
        public void LoadImageIntoTexture(Texture2D texture) => texture.LoadImage(bytes);
    }

    /// <summary>The image picker's Java class: answers the "Unimgpicker" object with the picture the host chose.</summary>
    public class AndroidJavaClass : IDisposable
    {
        public AndroidJavaClass(string className) { }
        public void CallStatic(string methodName, params object[] args)
        {
            var path = Host.TakePicture();
            var receiver = GameObject.Find("Unimgpicker");
            if (receiver == null) return;
            if (path != null && File.Exists(path)) receiver.SendMessage("OnComplete", path);
            else receiver.SendMessage("OnFailure", "No picture was picked");
        }
        public void Dispose() { }
    }
}
