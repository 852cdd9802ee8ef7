// Stand-in for Xam.Plugin.Media (not served by NuGet here): a photo is "taken" or "picked" by naming
// an image file on the device console; an empty answer, or a path that is no file, cancels, as closing the picker would.
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static IMedia Current { get; } = new ConsoleMedia();
    }

    class ConsoleMedia : IMedia
    {
        /// <summary>
        /// Fixed true here; the real plugin reports whether the device has a camera.
        /// </summary>
        public bool IsCameraAvailable => true;
        public bool IsTakePhotoSupported => true;
        public bool IsPickPhotoSupported => true;

        public Task<bool> Initialize() => Task.FromResult(true);

        /// <summary>
        /// Options are ignored here; the real plugin resizes and compresses the photo by PhotoSize
        /// and CompressionQuality.
        /// </summary>
        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null) => Ask("pick a photo: path of an image file");

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options) => Ask("take a photo: path of an image file");

        static Task<MediaFile> Ask(string question)
        {
            Console.WriteLine($"[{question}]");
            var path = Console.ReadLine()?.Trim();
            if (string.IsNullOrEmpty(path))
                return Task.FromResult<MediaFile>(null);
            if (!File.Exists(path))
            {
                Console.WriteLine($"[no such file: {path}; the pick is cancelled]");
                return Task.FromResult<MediaFile>(null);
            }
            return Task.FromResult(new MediaFile(Path.GetFullPath(path)));
        }
    }
}

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize { Small, Medium, Large, Full }

    public interface IMedia
    {
        bool IsCameraAvailable { get; }
        bool IsTakePhotoSupported { get; }
        bool IsPickPhotoSupported { get; }
        Task<bool> Initialize();
        Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null);
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);
    }

    public class PickMediaOptions
    {
        public int CompressionQuality { get; set; } = 100;
        public PhotoSize PhotoSize { get; set; } = PhotoSize.Full;
    }

    public class StoreCameraMediaOptions : PickMediaOptions
    {
    }

    public class MediaFile : IDisposable
    {
        public MediaFile(string path) { Path = path; }

        public string Path { get; }

        public Stream GetStream() => File.OpenRead(Path);

        public void Dispose() { }
    }
}
