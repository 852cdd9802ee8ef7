// Stand-in for Android.Graphics (Mono.Android): a Bitmap whose pixels, scaling and PNG/JPEG encoding
// are handed to SkiaSharp, and the Color struct.
using System.IO;
using SkiaSharp;

namespace Android.Graphics
{
    /// <summary>
    /// Colors travel as packed 32-bit ARGB ints, and every Bitmap member forwards to the wrapped
    /// SKBitmap.
    /// </summary>
    public struct Color
    {
        public Color(int argb)
        {
            A = (byte)(argb >> 24);
            R = (byte)(argb >> 16);
            G = (byte)(argb >> 8);
            B = (byte)argb;
        }

        public byte A { get; }
        public byte R { get; }
        public byte G { get; }
        public byte B { get; }

        public static Color Argb(int alpha, int red, int green, int blue) =>
            new Color(((alpha & 0xff) << 24) | ((red & 0xff) << 16) | ((green & 0xff) << 8) | (blue & 0xff));

        public int ToArgb() => (A << 24) | (R << 16) | (G << 8) | B;
    }

    public class Bitmap : Java.Lang.Object
    {
        internal Bitmap(SKBitmap skia) { Skia = skia; }

        internal SKBitmap Skia { get; }

        public int Width => Skia.Width;
        public int Height => Skia.Height;

        public sealed class Config
        {
            public static readonly Config Argb8888 = new Config();
        }

        public sealed class CompressFormat
        {
            CompressFormat(SKEncodedImageFormat format) { Format = format; }

            internal SKEncodedImageFormat Format { get; }

            public static readonly CompressFormat Png = new CompressFormat(SKEncodedImageFormat.Png);
            public static readonly CompressFormat Jpeg = new CompressFormat(SKEncodedImageFormat.Jpeg);
        }

        public static Bitmap CreateBitmap(int width, int height, Config config) =>
            new Bitmap(new SKBitmap(width, height, SKColorType.Bgra8888, SKAlphaType.Premul));

        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter) =>
            new Bitmap(src.Skia.Resize(new SKImageInfo(dstWidth, dstHeight), filter ? SKFilterQuality.Medium : SKFilterQuality.None));

        internal static Bitmap Decode(Stream stream)
        {
            var skia = SKBitmap.Decode(stream);
            return skia == null ? null : new Bitmap(skia);
        }

        /// <summary>
        /// This stub ignores both arguments, unlike Android, where the copy takes the given config
        /// and mutability.
        /// </summary>
        public Bitmap Copy(Config config, bool isMutable) => new Bitmap(Skia.Copy());

        public int GetPixel(int x, int y) => (int)(uint)Skia.GetPixel(x, y);

        public void SetPixel(int x, int y, Color color) => Skia.SetPixel(x, y, (SKColor)(uint)color.ToArgb());

        /// <summary>
        /// This stub always returns true, unlike Android, which returns false when encoding fails.
        /// </summary>
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            using (var data = Skia.Encode(format.Format, quality))
                data.SaveTo(stream);
            return true;
        }
    }
}
