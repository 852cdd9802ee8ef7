/*
 * Creates barcode images with ZXing and scans barcodes through the external ZXing scanner app.
 * Create renders synchronously and returns an already completed task holding a PNG stream. Scan
 * launches the scanner for request code 100 and returns a task that completes only when a
 * BarcodeScanResult is sent as the "zxing" message.
 */
using DALTAVO.Interface;
using System;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Hardware;
using Android.Graphics;
using Android.Util;
using ZXing.Mobile;
using ZXing;
using Xamarin.Forms;
using Plugin.CurrentActivity;

namespace DALTAVO.Droid.Services
{
    public class DroidBarcodeService : IBarcodeService
    {
        public Task<System.IO.MemoryStream> Create(string text, BarcodeFormat format, int width, int height)
        {
            var taskCompletionSource = new TaskCompletionSource<MemoryStream>();
            var encodingOptions = new ZXing.Common.EncodingOptions { Width = width, Height = height, Margin = 1 };

            var write = new BarcodeWriter<Bitmap>()
            {
                Renderer = new BitmapRenderer(),
                Format = format,
                Options = encodingOptions,
            };
            // The writer's bitmap is scaled to exactly width by height. The PNG stream is then
            // rewound so readers start at position 0.
            var imgMatrix = Bitmap.CreateScaledBitmap(write.Write(text), width, height, false);
            var image = new System.IO.MemoryStream();
            imgMatrix.Compress(Bitmap.CompressFormat.Png, 90, image);
            image.Seek(0, SeekOrigin.Begin);
            taskCompletionSource.SetResult(image);

            return taskCompletionSource.Task;
        }

        public Task<string> Scan(bool external = false)
        {
            TaskCompletionSource<string> tcs;
            try
            {
                int num = 100;
                string action = "com.google.zxing.client.android.SCAN";
                tcs = new TaskCompletionSource<string>();
                Intent intent = new Intent(action);
                intent.PutExtra("SCAN_MODE", "ONE_D_MODE");
                intent.PutExtra("SCAN_FORMATS", "CODE_39,CODE_93,CODE_128,DATA_MATRIX,ITF,CODABAR,EAN_13,EAN_8,UPC_A,QR_CODE");
                ((Activity)CrossCurrentActivity.Current.Activity).StartActivityForResult(intent, num);

                // The first result completes the task with the scanned text and removes the
                // subscription.
                MessagingCenter.Subscribe<BarcodeScanResult>(this, "zxing", (s) =>
                {
                    tcs.SetResult(s.Text);
                    MessagingCenter.Unsubscribe<BarcodeScanResult>(this, "zxing");
                });


                return tcs.Task;
            }
            catch (Exception ex)
            {
                // Any failure while starting the scanner is rethrown as a plain Exception whose
                // message appends the original message; one example is no app handling the SCAN
                // action.
                throw new Exception("กรุณาติดตั้ง ZXing Barcode Scanner " + ex.Message + ".");
            }
        }
    }

    public class BarcodeScanResult
    {
        public string Text { get; set; }
        public String BarcodeFormat { get; set; }
    }

}
