// Stand-in for Xamarin.Essentials (the package's netstandard build throws on every device call).
// A screenshot: the host is told, and the picture is a blank PNG the size of the display (the
// host shows text, so there is nothing drawn to capture).

using System.IO;
using System.IO.Compression;
using System.Text;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Captures nothing from the screen, unlike Xamarin.Essentials: CaptureAsync reports a
    /// ("Screenshot", "") request to the host and returns a result sized to the fixed 1080 x 1920
    /// display, whose stream is always a blank white PNG built in memory.
    /// </summary>
    public static class Screenshot
    {
        public static Task<ScreenshotResult> CaptureAsync()
        {
            Platform.Request("Screenshot", "");
            var display = DeviceDisplay.MainDisplayInfo;
            return Task.FromResult(new ScreenshotResult((int)display.Width, (int)display.Height));
        }
    }

    /// <summary>
    /// Only Png exists here; Xamarin.Essentials also offers Jpeg.
    /// </summary>
    public enum ScreenshotFormat
    {
        Png
    }

    public class ScreenshotResult
    {
        internal ScreenshotResult(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; }

        public int Height { get; }

        /// <summary>
        /// The format argument is ignored and the stream is always PNG, whereas Xamarin.Essentials
        /// also encodes JPEG.
        /// </summary>
        public Task<Stream> OpenReadAsync(ScreenshotFormat format = ScreenshotFormat.Png)
        {
            return Task.FromResult<Stream>(new MemoryStream(BlankPng(Width, Height)));
        }

        /// <summary>An 8-bit greyscale PNG, all white.</summary>
        private static byte[] BlankPng(int width, int height)
        {
            var pixels = new MemoryStream();
            using (var deflate = new DeflateStream(pixels, CompressionLevel.Fastest, true))
            {
                var row = new byte[width + 1];
                for (var x = 1; x <= width; x++)
                    row[x] = 0xFF;
                for (var y = 0; y < height; y++)
                    deflate.Write(row, 0, row.Length);
            }

            // zlib wrapper around the deflate data: header, data, Adler-32 of the rows.
            uint a = 1, b = 0;
            for (var y = 0; y < height; y++)
                for (var x = 0; x <= width; x++)
                {
                    a = (a + (x == 0 ? 0u : 0xFFu)) % 65521;
                    b = (b + a) % 65521;
                }
            var zlib = new MemoryStream();
            zlib.WriteByte(0x78);
            zlib.WriteByte(0x01);
            pixels.WriteTo(zlib);
            WriteUInt(zlib, (b << 16) | a);

            var header = new MemoryStream();
            WriteUInt(header, (uint)width);
            WriteUInt(header, (uint)height);
            header.Write(new byte[] { 8, 0, 0, 0, 0 }, 0, 5);

            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            WriteChunk(png, "IHDR", header.ToArray());
            WriteChunk(png, "IDAT", zlib.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void WriteChunk(Stream png, string type, byte[] data)
        {
            var typeBytes = Encoding.ASCII.GetBytes(type);
            WriteUInt(png, (uint)data.Length);
            png.Write(typeBytes, 0, 4);
            png.Write(data, 0, data.Length);
            var crc = 0xFFFFFFFFu;
            foreach (var part in new[] { typeBytes, data })
                foreach (var value in part)
                {
                    crc ^= value;
                    for (var k = 0; k < 8; k++)
                        crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
                }
            WriteUInt(png, crc ^ 0xFFFFFFFFu);
        }

        private static void WriteUInt(Stream stream, uint value)
        {
            stream.WriteByte((byte)(value >> 24));
            stream.WriteByte((byte)(value >> 16));
            stream.WriteByte((byte)(value >> 8));
            stream.WriteByte((byte)value);
        }
    }
}
