// Stand-in for UnityEngine's asset and device types: Texture/Texture2D (screen reads of the blank
// screen and real PNG encoding), Sprite, Font, Material, Camera (orthographic screen/world mapping),
// SystemLanguage and TextureFormat.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3 }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        /// RGB24 is the one format the game asks for (EncodeToPNG writes RGB). A texture starts black.
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width; this.height = height;
        }

        /// Copies the screen's rectangle to (destX, destY): the stand-in screen is blank (black), so the
        /// black texture stays as it is.
        public void ReadPixels(Rect source, int destX, int destY) { }
        /// Uploads to the graphics card in Unity; the stand-in has none, its pixels are already current.
        public void Apply() { }

        /// A real PNG of the black pixels: each row is a filter byte 0 and three 0 bytes a pixel.
        public byte[] EncodeToPNG()
        {
            byte[] raw = new byte[height * (1 + 3 * width)];
            var packed = new MemoryStream();
            using (var z = new ZLibStream(packed, CompressionLevel.Optimal, true)) z.Write(raw, 0, raw.Length);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var header = new MemoryStream();
            WriteInt(header, width); WriteInt(header, height);
            header.Write(new byte[] { 8, 2, 0, 0, 0 }, 0, 5);
            Chunk(png, "IHDR", header.ToArray());
            Chunk(png, "IDAT", packed.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void WriteInt(Stream s, int v) { s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }, 0, 4); }
        static void Chunk(Stream s, string type, byte[] data)
        {
            WriteInt(s, data.Length);
            byte[] body = type.Select(c => (byte)c).Concat(data).ToArray();
            s.Write(body, 0, body.Length);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            WriteInt(s, (int)~crc);
        }
    }

    /// Art that is not here is a blank sprite known by its name.
    public sealed class Sprite : Object { }

    public sealed class Font : Object { }
    public class Material : Object { }

    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public static Camera main
        {
            get { return (Camera)Object.FindObjectsOfType(typeof(Camera)).FirstOrDefault(c => ((Camera)c).isActiveAndEnabled && ((Camera)c).CompareTag("MainCamera")); }
        }
        float UnitsPerPixel { get { return 2 * orthographicSize / Screen.height; } }
        Vector3 Center { get { return new Vector3(Screen.width / 2f, Screen.height / 2f); } }
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 w = transform.position + (p - Center) * UnitsPerPixel;
            return new Vector3(w.x, w.y, transform.position.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 s = Center + (p - transform.position) / UnitsPerPixel;
            return new Vector3(s.x, s.y, p.z - transform.position.z);
        }
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }
}
