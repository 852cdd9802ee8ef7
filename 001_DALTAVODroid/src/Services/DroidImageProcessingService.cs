/*
 * Loads a Xamarin.Forms ImageSource into an Android Bitmap and re-encodes it as an in-memory
 * stream after one of three operations: grayscale, JPEG recompression at a chosen quality, or
 * resizing. Each operation resolves the bitmap through GetImageFromImageSource, using the current
 * activity as context. Every returned stream is rewound to position 0.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using DALTAVO.Interface;
using DALTAVO.ViewModel;
using Plugin.CurrentActivity;

namespace DALTAVO.Droid.Services
{
    public class DroidImageProcessingService : IImageProcessingService
    {
        public async Task<MemoryStream> GrayFilter(ImageSource image)
        {
            // Get the activity
            var activity = Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity;
            // Get the Bitmap
            var origBmp = await this.GetImageFromImageSource(image, activity);
            // Pixels are read from the original and written to a mutable ARGB_8888 copy, so each
            // output pixel depends only on unchanged source pixels.
            var grayBmp = origBmp.Copy(Bitmap.Config.Argb8888, true);

            var w = origBmp.Width;
            var h = origBmp.Height;
            for (int i = 0; i < h; i++)
            {
                for (int j = 0; j < w; j++)
                {
                    int pixel = origBmp.GetPixel(j, i);

                    // Get the Alpha, Red, Green and Blue of the pixe.
                    Android.Graphics.Color pixelColor = new Android.Graphics.Color(pixel);

                    // Calculate weighted luminance
                    var r = Convert.ToByte(pixelColor.R * 0.299);
                    var g = Convert.ToByte(pixelColor.G * 0.587);
                    var b = Convert.ToByte(pixelColor.B * 0.114);
                    var a = pixelColor.A;
                    // Each channel was weighted by the BT.601 luma factors and rounded to a byte
                    // by Convert.ToByte. Their sum is the gray level: pure white gives 76 + 150 +
                    // 29 = 255, so it stays within 0 to 255. Alpha is kept.
                    var colorRGB = r + g + b;

                    // Set the new Pixel
                    grayBmp.SetPixel(j, i, Android.Graphics.Color.Argb(a, colorRGB, colorRGB, colorRGB));
                }
            }

            // Let’s translate this back to a stream.
            MemoryStream streamGrayscale = new MemoryStream();
            // JPEG output at quality 100 carries no alpha channel.
            grayBmp.Compress(Bitmap.CompressFormat.Jpeg, 100, streamGrayscale);
            streamGrayscale.Seek(0, SeekOrigin.Begin);
            return (streamGrayscale);
        }

        public async Task<MemoryStream> Compress(ImageSource image, int quality)
        {
            // Get the activity
            var activity = Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity; ;
            // Get the Bitmap
            var origBmp = await this.GetImageFromImageSource(image, activity);
            // Converts the decoded bitmap to ARGB_8888 before encoding. quality goes straight to
            // Bitmap.Compress, which accepts 0 to 100.
            Bitmap deepCopy = origBmp.Copy(Bitmap.Config.Argb8888, true);
            // Let’s translate this back to a stream.
            MemoryStream streamCompress = new MemoryStream();
            deepCopy.Compress(Bitmap.CompressFormat.Jpeg, quality, streamCompress);
            streamCompress.Seek(0, SeekOrigin.Begin);
            return (streamCompress);
        }


        private async Task<Bitmap> GetImageFromImageSource(ImageSource imageSource, Context context)
        {
            IImageSourceHandler handler;

            // Files, streams and URIs each use their own handler; any other ImageSource type
            // throws NotImplementedException.
            if (imageSource is FileImageSource)
            {
                handler = new FileImageSourceHandler();
            }
            else if (imageSource is StreamImageSource)
            {
                handler = new StreamImagesourceHandler();
            }
            else if (imageSource is UriImageSource)
            {
                handler = new ImageLoaderSourceHandler();
            }
            else
            {
                throw new NotImplementedException();
            }

            var image = await handler.LoadImageAsync(imageSource, context);
            return image;
        }

        public async Task<MemoryStream> Resize(ImageSource image, int newWidth, int newHeight, bool keepAspectRatio)
        {
            // A zero width or height returns null instead of a stream.
            if (newWidth != 0 && newHeight != 0)
            {
                var activity = Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity;
                var origBmp = await this.GetImageFromImageSource(image, activity);

                // The requested size of the longer original side is kept and the other side is
                // recomputed. A 4000x3000 image asked for 800x800 gets height round(800 × 0.75) =
                // 600. A square image takes the else branch and uses newHeight for both sides.
                if (keepAspectRatio)
                {
                    var origWidth = origBmp.Width;
                    var origHeight = origBmp.Height;
                    double ratio;
                    if (origWidth > origHeight)
                    {
                        ratio = (double)origHeight / origWidth;
                        newHeight = (int)Math.Round(newWidth * ratio);
                    }
                    else
                    {
                        ratio = (double)origWidth / origHeight;
                        newWidth = (int)Math.Round(newHeight * ratio);
                    }
                }

                // Scales without filtering, then encodes as JPEG at quality 90.
                var bmp = Bitmap.CreateScaledBitmap(origBmp, newWidth, newHeight, false);
                MemoryStream streamResize = new MemoryStream();
                bmp.Compress(Bitmap.CompressFormat.Jpeg, 90, streamResize);
                streamResize.Seek(0, SeekOrigin.Begin);


                return (streamResize);
            }
            return (null);
        }
    }
}
