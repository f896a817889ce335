// Stand-in for the Unity engine: Texture and Texture2D. A Texture2D holds a Color32 pixel buffer; EncodeToPNG
// writes a real PNG of it and LoadImage reads 8-bit RGB/RGBA PNGs (other images keep the texture as it was).
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5
    }

    public class Texture : Object
    {
        // Size of a placeholder texture that Resources makes.
        internal int w = 64, h = 64;

        protected Texture() { }

        public int width { get { return w; } }

        public int height { get { return h; } }
    }

    public class Texture2D : Texture
    {
        Color32[] pixels;

        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;

        Texture2D() : this(64, 64) { }

        public Texture2D(int width, int height) { Resize(width, height); }

        /// <summary>
        /// The mipmap and linear arguments are ignored here, whereas Unity builds the texture with
        /// mip levels and linear color space as asked.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { this.format = format; }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) : this(width, height) { this.format = format; }

        void Resize(int width, int height)
        {
            w = Math.Max(1, width);
            h = Math.Max(1, height);
            pixels = new Color32[w * h];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && x < w && y >= 0 && y < h) pixels[y * w + x] = color;
        }

        public Color GetPixel(int x, int y)
        {
            // Out-of-range coordinates are always clamped here, whereas Unity clamps or repeats
            // them according to the texture's wrap mode.
            x = Mathf.Clamp(x, 0, w - 1);
            y = Mathf.Clamp(y, 0, h - 1);
            return pixels[y * w + x];
        }

        /// <summary>
        /// This does nothing here, and GetPixel reads the buffer directly, whereas Unity's Apply
        /// uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply() { }

        public void Apply(bool updateMipmaps) { }

        // ---- PNG --------------------------------------------------------------------------------------

        static readonly uint[] crcTable = MakeCrcTable();

        static uint[] MakeCrcTable()
        {
            uint[] table = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                table[n] = c;
            }
            return table;
        }

        static uint Crc(byte[] data, int start, int count)
        {
            uint c = 0xFFFFFFFFu;
            for (int i = start; i < start + count; i++) c = crcTable[(c ^ data[i]) & 0xFF] ^ (c >> 8);
            return c ^ 0xFFFFFFFFu;
        }

        static void WriteInt(Stream s, uint v)
        {
            s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v);
        }

        static void WriteChunk(Stream s, string type, byte[] body)
        {
            byte[] chunk = new byte[4 + body.Length];
            Encoding.ASCII.GetBytes(type, 0, 4, chunk, 0);
            Buffer.BlockCopy(body, 0, chunk, 4, body.Length);
            WriteInt(s, (uint)body.Length);
            s.Write(chunk, 0, chunk.Length);
            WriteInt(s, Crc(chunk, 0, chunk.Length));
        }

        /// <summary>An RGBA PNG of the pixels, the top row first.</summary>
        public byte[] EncodeToPNG()
        {
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            MemoryStream header = new MemoryStream();
            WriteInt(header, (uint)w);
            WriteInt(header, (uint)h);
            // Color type 6 (RGBA) is written for every format, whereas Unity writes no alpha
            // channel for an RGB24 texture.
            header.Write(new byte[] { 8, 6, 0, 0, 0 }, 0, 5);
            WriteChunk(png, "IHDR", header.ToArray());
            MemoryStream compressed = new MemoryStream();
            using (ZLibStream z = new ZLibStream(compressed, CompressionLevel.Optimal, true))
            {
                byte[] row = new byte[1 + w * 4];
                for (int y = h - 1; y >= 0; y--)
                {
                    for (int x = 0; x < w; x++)
                    {
                        Color32 c = pixels[y * w + x];
                        row[1 + x * 4] = c.r; row[2 + x * 4] = c.g; row[3 + x * 4] = c.b; row[4 + x * 4] = c.a;
                    }
                    z.Write(row, 0, row.Length);
                }
            }
            WriteChunk(png, "IDAT", compressed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static int ReadInt(byte[] b, int at) { return (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3]; }

        /// <summary>Takes a PNG's size (and its pixels, for 8-bit RGB or RGBA without interlace); false if not a PNG.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 33 || data[0] != 137 || data[1] != 80 || data[2] != 78 || data[3] != 71) return false;
            int width = ReadInt(data, 16), height = ReadInt(data, 20);
            byte depth = data[24], colorType = data[25], interlace = data[28];
            Resize(width, height);
            // Only 8-bit RGB or RGBA PNGs without interlace get their pixels here, and format is
            // left as it was, whereas Unity's LoadImage also decodes JPG and other PNG kinds and
            // sets the format from the image.
            if (depth != 8 || (colorType != 2 && colorType != 6) || interlace != 0) return true;
            MemoryStream idat = new MemoryStream();
            for (int at = 8; at + 8 <= data.Length;)
            {
                int length = ReadInt(data, at);
                string type = Encoding.ASCII.GetString(data, at + 4, 4);
                if (type == "IDAT" && at + 8 + length <= data.Length) idat.Write(data, at + 8, length);
                at += 12 + length;
            }
            int bpp = colorType == 6 ? 4 : 3, stride = w * bpp;
            byte[] raw = new byte[(stride + 1) * h];
            try
            {
                idat.Position = 0;
                using ZLibStream z = new ZLibStream(idat, CompressionMode.Decompress);
                int read = 0, n;
                while (read < raw.Length && (n = z.Read(raw, read, raw.Length - read)) > 0) read += n;
            }
            catch (InvalidDataException) { return true; }
            byte[] prev = new byte[stride], cur = new byte[stride];
            for (int row = 0; row < h; row++)
            {
                int filter = raw[row * (stride + 1)];
                Buffer.BlockCopy(raw, row * (stride + 1) + 1, cur, 0, stride);
                for (int i = 0; i < stride; i++)
                {
                    int a = i >= bpp ? cur[i - bpp] : 0, b = prev[i], c = i >= bpp ? prev[i - bpp] : 0;
                    int pred = filter switch
                    {
                        1 => a,
                        2 => b,
                        3 => (a + b) / 2,
                        4 => Paeth(a, b, c),
                        _ => 0
                    };
                    cur[i] = (byte)(cur[i] + pred);
                }
                int y = h - 1 - row;
                for (int x = 0; x < w; x++)
                    pixels[y * w + x] = new Color32(cur[x * bpp], cur[x * bpp + 1], cur[x * bpp + 2], bpp == 4 ? cur[x * bpp + 3] : (byte)255);
                byte[] t = prev; prev = cur; cur = t;
            }
            return true;
        }

        static int Paeth(int a, int b, int c)
        {
            int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
            return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
        }
    }
}
