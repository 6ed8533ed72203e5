// Stand-in for Unity's Texture and Texture2D: a pixel buffer; EncodeToPNG writes a real PNG.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    public class Texture2D : Texture
    {
        Color[] pixels;

        Texture2D() : this(2, 2) { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
        /// <summary>
        /// The format and mipChain arguments are ignored here: every texture holds full Color
        /// values, where Unity stores its pixels in the format asked for.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width; this.height = height;
            pixels = new Color[width * height];
        }

        /// <summary>
        /// Apply does nothing here, since the pixels live only in this array; Unity uploads them to
        /// the GPU.
        /// </summary>
        public void Apply() { }

        /// <summary>Reads from the screen, which is blank here: the area becomes opaque black.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height && y + destY < height; y++)
                for (int x = 0; x < (int)source.width && x + destX < width; x++) pixels[(y + destY) * width + x + destX] = Color.black;
        }

        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    Color c = pixels[y * width + x];
                    foreach (float f in new[] { c.r, c.g, c.b, c.a }) raw.WriteByte((byte)Mathf.Clamp(f * 255f + 0.5f, 0, 255));
                }
            }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var ihdr = new byte[13];
            BE(ihdr, 0, (uint)width); BE(ihdr, 4, (uint)height);
            ihdr[8] = 8; ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void BE(byte[] b, int at, uint v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            BE(head, 0, (uint)data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            s.Write(head, 0, 8); s.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= i < 8 ? head[i] : data[i - 8];
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            var tail = new byte[4];
            BE(tail, 0, ~crc);
            s.Write(tail, 0, 4);
        }
    }
}
