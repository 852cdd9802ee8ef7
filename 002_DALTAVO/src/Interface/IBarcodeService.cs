/*
 * Scans a barcode to text, with an external flag, and renders text as a ZXing barcode image
 * stream.
 */
using System.IO;
using System.Threading.Tasks;
using ZXing;

namespace DALTAVO.Interface {
    public interface IBarcodeService {
        Task<string> Scan(bool external = false);
        Task<MemoryStream> Create(string text, BarcodeFormat format, int width, int height);
    }
}
