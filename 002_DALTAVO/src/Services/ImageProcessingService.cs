/*
 * Forwards grayscale filtering and resizing to the IImageProcessingService registered with
 * DependencyService, looked up again on each call. Resizing keeps the aspect ratio by default.
 */
using System.IO;
using System.Threading.Tasks;
using DALTAVO.Interface;
using Xamarin.Forms;

namespace DALTAVO.Services
{
    public class ImageProcessingService : IImageProcessingService
    {
        /// <summary>
        /// Compression is not forwarded: every call throws NotSupportedException, whatever the
        /// quality.
        /// </summary>
        public Task<MemoryStream> Compress(ImageSource image, int quality)
        {
            throw new System.NotSupportedException();
        }

        public async Task<MemoryStream> GrayFilter(ImageSource img)
        {
            var imgService = DependencyService.Get<IImageProcessingService>();
            return await imgService?.GrayFilter(img);
        }

        public async Task<MemoryStream> Resize(ImageSource image, int newWidth, int newHeight, bool keepAspectRatio = true)
        {
            var imgService = DependencyService.Get<IImageProcessingService>();
            return await imgService?.Resize(image, newWidth, newHeight, keepAspectRatio);
        }
    }
}
