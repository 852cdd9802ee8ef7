/*
 * Produces a new stream from a Xamarin.Forms image by gray filtering, compressing to a quality, or
 * resizing.
 */
using Xamarin.Forms;
using System.IO;
using System.Threading.Tasks;

namespace DALTAVO.Interface {
    public interface IImageProcessingService {
        Task<MemoryStream> GrayFilter(ImageSource img);
        Task<MemoryStream> Compress(ImageSource image, int quality);
        Task<MemoryStream> Resize(ImageSource image, int newWidth, int newHeight, bool keepAspectRatio);
    }
}
