// Stand-ins for Acr.UserDialogs, Plugin.Share and Plugin.DeviceOrientation (not served by NuGet here):
// a prompt prints and reads its answer from the device console, a share prints what is shared, and
// the console device never turns, so it reports no orientation change.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    public enum InputType { Default, Name, Number, Phone, Email }

    public class PromptConfig
    {
        public string Title { get; set; }
        public string Placeholder { get; set; }
        public string OkText { get; set; } = "Ok";
        public string CancelText { get; set; } = "Cancel";
        public bool IsCancellable { get; set; }
        public InputType InputType { get; set; }
    }

    public class PromptResult
    {
        public PromptResult(bool ok, string value)
        {
            Ok = ok;
            Value = value;
        }

        public bool Ok { get; }
        public string Value { get; }
    }

    public interface IUserDialogs
    {
        Task<PromptResult> PromptAsync(PromptConfig config, CancellationToken? cancelToken = null);
    }

    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; } = new ConsoleDialogs();
    }

    class ConsoleDialogs : IUserDialogs
    {
        /// <summary>The answer line is the value; the cancel text cancels when the prompt allows it.</summary>
        public Task<PromptResult> PromptAsync(PromptConfig config, CancellationToken? cancelToken = null)
        {
            Console.WriteLine($"[{config.Title}] {config.Placeholder} ({config.OkText}{(config.IsCancellable ? " / " + config.CancelText : "")})");
            var answer = Console.ReadLine();
            // The cancel token and InputType are ignored, whereas Acr.UserDialogs dismisses the
            // prompt on cancellation and sets the keyboard from the input type.
            bool cancelled = answer == null || (config.IsCancellable && answer.Trim() == config.CancelText);
            return Task.FromResult(new PromptResult(!cancelled, cancelled ? null : answer));
        }
    }
}

namespace Plugin.Share
{
    using Plugin.Share.Abstractions;

    public static class CrossShare
    {
        public static IShare Current { get; } = new ConsoleShare();
    }

    class ConsoleShare : IShare
    {
        public Task<bool> Share(ShareMessage message, ShareOptions options = null)
        {
            Console.WriteLine($"[share] {message.Title} {message.Text} {message.Url}".TrimEnd());
            return Task.FromResult(true);
        }
    }
}

namespace Plugin.Share.Abstractions
{
    public class ShareMessage
    {
        public string Title { get; set; }
        public string Text { get; set; }
        public string Url { get; set; }
    }

    public class ShareOptions
    {
    }

    public interface IShare
    {
        Task<bool> Share(ShareMessage message, ShareOptions options = null);
    }
}

namespace Plugin.DeviceOrientation
{
    using Plugin.DeviceOrientation.Abstractions;

    public static class CrossDeviceOrientation
    {
        public static IDeviceOrientation Current { get; } = new FixedOrientation();
    }

    class FixedOrientation : IDeviceOrientation
    {
        /// <summary>
        /// Handlers are dropped and UnlockOrientation does nothing, where the plugin raises the
        /// event on rotation and releases a locked orientation.
        /// </summary>
        public event EventHandler<OrientationChangedEventArgs> OrientationChanged { add { } remove { } }

        public void UnlockOrientation() { }
    }
}

namespace Plugin.DeviceOrientation.Abstractions
{
    public class OrientationChangedEventArgs : EventArgs
    {
    }

    public interface IDeviceOrientation
    {
        event EventHandler<OrientationChangedEventArgs> OrientationChanged;
        void UnlockOrientation();
    }
}

namespace ZXing.Mobile
{
    /// <summary>The camera scanner: the barcode text is typed on the device console; an empty line cancels.</summary>
    public class MobileBarcodeScanner
    {
        public void AutoFocus() { }

        public Task<Result> Scan()
        {
            Console.WriteLine("[scan a barcode: its text]");
            var text = Console.ReadLine();
            // The format is always All_1D here, while ZXing reports the format it actually
            // decoded.
            return Task.FromResult(string.IsNullOrEmpty(text) ? null : new Result(text, null, null, BarcodeFormat.All_1D));
        }
    }
}
