// Stand-in for Xamarin.Controls.SignaturePad.Forms (not served by NuGet here): a pad that keeps the
// strokes it is given and renders them to an image through SkiaSharp.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SkiaSharp;
using Xamarin.Forms;

namespace SignaturePad.Forms
{
    public enum SignatureImageFormat { Png, Jpeg }

    public class SignaturePadView : ContentView
    {
        readonly List<Point[]> _strokes = new List<Point[]>();

        public float StrokeWidth { get; set; } = 2f;
        public Color StrokeColor { get; set; } = Color.Black;
        /// <summary>
        /// Caption and prompt are only stored, and strokes arrive only through Points: this stub
        /// shows no text and takes no touch, unlike the library's pad.
        /// </summary>
        public string CaptionText { get; set; }
        public string PromptText { get; set; }

        /// <summary>Every point drawn; setting it replaces the drawing with one stroke through them.</summary>
        public IEnumerable<Point> Points
        {
            get => _strokes.SelectMany(s => s).ToList();
            set
            {
                _strokes.Clear();
                var stroke = value?.ToArray() ?? new Point[0];
                if (stroke.Length > 0)
                    _strokes.Add(stroke);
            }
        }

        public void Clear() => _strokes.Clear();

        public Task<Stream> GetImageStreamAsync(SignatureImageFormat format)
        {
            var points = Points.ToList();
            int width = (int)Math.Ceiling(Math.Max(Math.Max(Width, WidthRequest), points.Select(p => p.X).DefaultIfEmpty(0).Max() + StrokeWidth));
            int height = (int)Math.Ceiling(Math.Max(Math.Max(Height, HeightRequest), points.Select(p => p.Y).DefaultIfEmpty(0).Max() + StrokeWidth));
            using (var bitmap = new SKBitmap(Math.Max(width, 1), Math.Max(height, 1)))
            using (var canvas = new SKCanvas(bitmap))
            using (var paint = new SKPaint { Color = ToSkia(StrokeColor), StrokeWidth = StrokeWidth, Style = SKPaintStyle.Stroke, IsAntialias = true, StrokeCap = SKStrokeCap.Round })
            {
                canvas.Clear(BackgroundColor.IsDefault ? SKColors.Transparent : ToSkia(BackgroundColor));
                foreach (var stroke in _strokes)
                {
                    using (var path = new SKPath())
                    {
                        path.MoveTo((float)stroke[0].X, (float)stroke[0].Y);
                        foreach (var p in stroke.Skip(1))
                            path.LineTo((float)p.X, (float)p.Y);
                        canvas.DrawPath(path, paint);
                    }
                }
                var data = bitmap.Encode(format == SignatureImageFormat.Png ? SKEncodedImageFormat.Png : SKEncodedImageFormat.Jpeg, 100);
                return Task.FromResult<Stream>(new MemoryStream(data.ToArray()));
            }
        }

        static SKColor ToSkia(Color c) => new SKColor((byte)(c.R * 255), (byte)(c.G * 255), (byte)(c.B * 255), (byte)(c.A * 255));
    }
}
