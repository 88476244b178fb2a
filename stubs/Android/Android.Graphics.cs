// Stand-in for Android.Graphics (Color, Matrix, Bitmap, BitmapFactory), Android.Graphics.Drawables and
// Android.Media.ExifInterface of Mono.Android (the real library can't be had here). Bitmaps are decoded,
// transformed and encoded with Skia, as on Android.
using System;
using System.IO;
using System.Threading.Tasks;
using SkiaSharp;

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int r, int g, int b, int a = 255)
        {
            R = (byte)r;
            G = (byte)g;
            B = (byte)b;
            A = (byte)a;
        }

        public byte A { get; }
        public byte R { get; }
        public byte G { get; }
        public byte B { get; }

        public static Color Transparent => new Color(0, 0, 0, 0);
        public static Color White => new Color(255, 255, 255);
        public static Color Black => new Color(0, 0, 0);

        public int ToArgb() => (A << 24) | (R << 16) | (G << 8) | B;

        public override string ToString() => $"#{ToArgb():X8}";
    }

    public class Matrix : Java.Lang.Object
    {
        internal SKMatrix Value { get; private set; } = SKMatrix.Identity;

        /// <summary>Rotates by the degrees (clockwise) before the transform already held.</summary>
        public bool PreRotate(float degrees)
        {
            Value = Value.PreConcat(SKMatrix.CreateRotationDegrees(degrees));
            return true;
        }
    }

    public sealed class Bitmap : Java.Lang.Object
    {
        public enum CompressFormat
        {
            Jpeg,
            Png,
            Webp,
        }

        internal Bitmap(SKBitmap pixels)
        {
            Pixels = pixels;
        }

        internal SKBitmap Pixels { get; private set; }

        public int Width => Pixels.Width;

        public int Height => Pixels.Height;

        /// <summary>
        /// The part (x, y, width, height) of the source drawn through the matrix into a new bitmap
        /// just large enough for the result.
        /// </summary>
        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
        {
            // Always builds a new bitmap, while Android returns the immutable source itself when
            // the area is the whole bitmap and the matrix is identity. Android also throws when
            // the area reaches past the source's edges, and this code does not.
            var transform = m?.Value ?? SKMatrix.Identity;
            var bounds = transform.MapRect(new SKRect(0, 0, width, height));
            var result = new SKBitmap((int)Math.Round(bounds.Width), (int)Math.Round(bounds.Height));
            using (var canvas = new SKCanvas(result))
            {
                canvas.Clear(SKColors.Transparent);
                canvas.Translate(-bounds.Left, -bounds.Top);
                canvas.Concat(transform);
                using var image = SKImage.FromBitmap(source.Pixels);
                var sampling = filter ? new SKSamplingOptions(SKFilterMode.Linear) : new SKSamplingOptions(SKFilterMode.Nearest);
                canvas.DrawImage(image, new SKRect(x, y, x + width, y + height), new SKRect(0, 0, width, height), sampling);
            }
            return new Bitmap(result);
        }

        /// <summary>
        /// Quality goes to Skia unchecked, while Android throws for a quality outside 0 to 100.
        /// </summary>
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            var skFormat = format == CompressFormat.Png ? SKEncodedImageFormat.Png
                : format == CompressFormat.Webp ? SKEncodedImageFormat.Webp
                : SKEncodedImageFormat.Jpeg;
            using var image = SKImage.FromBitmap(Pixels);
            using var data = image.Encode(skFormat, quality);
            if (data == null)
                return false;
            data.SaveTo(stream);
            return true;
        }

        public Task<bool> CompressAsync(CompressFormat format, int quality, Stream stream) =>
            Task.Run(() => Compress(format, quality, stream));

        public override void Dispose()
        {
            Pixels?.Dispose();
            Pixels = null;
        }
    }

    public static class BitmapFactory
    {
        /// <summary>Decodes an encoded image (JPEG, PNG, ...); null when it can't be decoded.</summary>
        public static Bitmap DecodeStream(Stream stream)
        {
            var pixels = SKBitmap.Decode(stream);
            return pixels == null ? null : new Bitmap(pixels);
        }

        public static Task<Bitmap> DecodeStreamAsync(Stream stream) => Task.Run(() => DecodeStream(stream));
    }
}

namespace Android.Graphics.Drawables
{
    public abstract class Drawable : Java.Lang.Object
    {
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color)
        {
            Color = color;
        }

        public Color Color { get; }
    }

    public class GradientDrawable : Drawable
    {
        /// <summary>The fill colour as ARGB.</summary>
        public int Color { get; private set; }

        public void SetColor(int argb) => Color = argb;
    }
}

namespace Android.Media
{
    /// <summary>Reads the EXIF tags of a JPEG file (here: the orientation).</summary>
    public class ExifInterface : Java.Lang.Object
    {
        public const string TagOrientation = "Orientation";

        readonly int? orientation;

        public ExifInterface(string filename)
        {
            using var stream = File.OpenRead(filename);
            // Only the orientation of a JPEG file is read, so GetAttribute gives null for every
            // other tag and for other formats. Android's ExifInterface reads all standard tags and
            // also reads PNG, WebP and HEIF files.
            orientation = ReadOrientation(stream);
        }

        /// <summary>The tag's value as text, or null when the file doesn't have it.</summary>
        public string GetAttribute(string tag) => tag == TagOrientation ? orientation?.ToString() : null;

        // JPEG: markers FF xx with a 2-byte length; EXIF is in APP1 ("Exif\0\0" + TIFF header + IFD0).
        static int? ReadOrientation(Stream stream)
        {
            var reader = new BinaryReader(stream);
            if (stream.Length < 4 || reader.ReadByte() != 0xFF || reader.ReadByte() != 0xD8)
                return null;
            while (stream.Position + 4 <= stream.Length)
            {
                if (reader.ReadByte() != 0xFF)
                    return null;
                byte marker = reader.ReadByte();
                if (marker == 0xD9 || marker == 0xDA)
                    return null;
                int length = (reader.ReadByte() << 8) | reader.ReadByte();
                if (length < 2 || stream.Position + length - 2 > stream.Length)
                    return null;
                byte[] segment = reader.ReadBytes(length - 2);
                if (marker == 0xE1 && segment.Length > 14 && segment[0] == 'E' && segment[1] == 'x' && segment[2] == 'i' && segment[3] == 'f')
                    return ReadTiffOrientation(segment, 6);
            }
            return null;
        }

        static int? ReadTiffOrientation(byte[] data, int tiff)
        {
            bool little = data[tiff] == 'I';
            int U16(int at) => at + 2 > data.Length ? -1 : little ? data[at] | (data[at + 1] << 8) : (data[at] << 8) | data[at + 1];
            int U32(int at) => at + 4 > data.Length ? -1 : little
                ? data[at] | (data[at + 1] << 8) | (data[at + 2] << 16) | (data[at + 3] << 24)
                : (data[at] << 24) | (data[at + 1] << 16) | (data[at + 2] << 8) | data[at + 3];

            int ifd = U32(tiff + 4);
            if (ifd < 0)
                return null;
            int entries = U16(tiff + ifd);
            for (int i = 0; i < entries; i++)
            {
                int entry = tiff + ifd + 2 + i * 12;
                if (U16(entry) == 0x0112)
                {
                    int value = U16(entry + 8);
                    return value < 0 ? (int?)null : value;
                }
            }
            return null;
        }
    }
}
