// Stand-in for Xamarin.Forms.Platform.Android: Forms.Init, FormsAppCompatActivity.LoadApplication,
// the renderers and image-source handlers the Android head names, and the platform's own work: the
// main thread, platform services, pages marked platform-enabled, Appearing/Disappearing as pages
// come and go, and alerts, action sheets and prompts answered on the device console.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Host;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target) { }
    }

    public static class Forms
    {
        public static void Init(global::Android.Content.Context activity, global::Android.OS.Bundle bundle)
        {
            if (AndroidHost.MainLoop.Thread == null)
                AndroidHost.MainLoop.Attach();
            Device.PlatformServices = new Platform.Android.ConsolePlatformServices();
            Device.SetIdiom(TargetIdiom.Phone);
            Device.Info = new Platform.Android.ConsoleDeviceInfo();
            Ticker.SetDefault(new Platform.Android.ConsoleTicker());
            DependencyService.Register<ISystemResourcesProvider, Platform.Android.ConsoleSystemResources>();
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public abstract class VisualElementRenderer<TElement> : global::Android.Views.View where TElement : VisualElement
    {
        protected VisualElementRenderer(global::Android.Content.Context context) : base(context) { }

        protected bool AutoPackage { get; set; } = true;

        public TElement Element { get; private set; }

        public void SetElement(TElement element)
        {
            var old = Element;
            Element = element;
            OnElementChanged(new ElementChangedEventArgs<TElement>(old, element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e) { }
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : global::Android.Views.View
    {
        protected ViewRenderer(global::Android.Content.Context context) : base(context) { }

        public TNativeView Control { get; private set; }

        protected abstract TNativeView CreateNativeControl();

        protected override void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
            if (e.NewElement != null && Control == null)
                Control = CreateNativeControl();
        }
    }

    public class SearchBarRenderer : ViewRenderer<SearchBar, global::Android.Widget.SearchView>
    {
        public SearchBarRenderer(global::Android.Content.Context context) : base(context) { }

        protected override global::Android.Widget.SearchView CreateNativeControl() => new global::Android.Widget.SearchView(Context);
    }

    public class LabelRenderer : ViewRenderer<Label, global::Android.Widget.TextView>
    {
        public LabelRenderer(global::Android.Content.Context context) : base(context) { }

        protected override global::Android.Widget.TextView CreateNativeControl() => new global::Android.Widget.TextView(Context);
    }

    public interface IImageSourceHandler : IRegisterable
    {
        Task<global::Android.Graphics.Bitmap> LoadImageAsync(ImageSource imagesource, global::Android.Content.Context context, CancellationToken cancelationToken = default(CancellationToken));
    }

    public sealed class FileImageSourceHandler : IImageSourceHandler
    {
        public Task<global::Android.Graphics.Bitmap> LoadImageAsync(ImageSource imagesource, global::Android.Content.Context context, CancellationToken cancelationToken = default(CancellationToken))
        {
            var file = ((FileImageSource)imagesource).File;
            // Only a path on the file system is tried here, and a missing file gives null. The
            // real handler also resolves the name as one of the app's drawable resources.
            if (!File.Exists(file))
                return Task.FromResult<global::Android.Graphics.Bitmap>(null);
            using (var stream = File.OpenRead(file))
                return Task.FromResult(global::Android.Graphics.Bitmap.Decode(stream));
        }
    }

    public sealed class StreamImagesourceHandler : IImageSourceHandler
    {
        public async Task<global::Android.Graphics.Bitmap> LoadImageAsync(ImageSource imagesource, global::Android.Content.Context context, CancellationToken cancelationToken = default(CancellationToken))
        {
            using (var stream = await ((IStreamImageSource)imagesource).GetStreamAsync(cancelationToken))
                return stream == null ? null : global::Android.Graphics.Bitmap.Decode(stream);
        }
    }

    public sealed class ImageLoaderSourceHandler : IImageSourceHandler
    {
        public async Task<global::Android.Graphics.Bitmap> LoadImageAsync(ImageSource imagesource, global::Android.Content.Context context, CancellationToken cancelationToken = default(CancellationToken))
        {
            using (var stream = await ((UriImageSource)imagesource).GetStreamAsync(cancelationToken))
                return stream == null ? null : global::Android.Graphics.Bitmap.Decode(stream);
        }
    }

    /// <summary>Hosts the Forms application: starts it once the activity has been created, and handles Back.</summary>
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        Application application;

        protected void LoadApplication(Application application)
        {
            this.application = application;
            Screen.Attach(application);
        }

        internal override void OnStarted() => application?.SendStart();

        /// <summary>Back goes to the top modal page, else to the main page; unhandled, it leaves the app.</summary>
        public virtual void OnBackPressed()
        {
            var nav = application.MainPage.Navigation;
            if (nav.ModalStack.Count > 0)
            {
                if (!nav.ModalStack.Last().SendBackButtonPressed())
                    nav.PopModalAsync();
            }
            else if (!application.MainPage.SendBackButtonPressed())
            {
                AndroidHost.Print("[app closed]");
                AndroidHost.Kill();
            }
        }
    }

    /// <summary>What the platform does for the pages on screen, and the dialogs it shows.</summary>
    public static class Screen
    {
        static readonly object subscriber = new object();

        public static Application Application { get; private set; }

        internal static void Attach(Application application)
        {
            Application = application;
            application.PropertyChanging += (s, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage) && application.MainPage != null)
                    Disappear(application.MainPage);
            };
            application.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage) && application.MainPage != null)
                {
                    Enable(application.MainPage);
                    Appear(application.MainPage);
                }
            };
            Track(application);
            application.ModalPushed += (s, e) =>
            {
                var nav = application.MainPage.Navigation.ModalStack;
                Disappear(nav.Count > 1 ? nav[nav.Count - 2] : application.MainPage);
                Track(e.Modal);
                Appear(e.Modal);
            };
            application.ModalPopped += (s, e) =>
            {
                Disappear(e.Modal);
                var nav = application.MainPage.Navigation.ModalStack;
                Appear(nav.Count > 0 ? nav.Last() : application.MainPage);
            };
            MessagingCenter.Unsubscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(subscriber, Page.ActionSheetSignalName);
            MessagingCenter.Unsubscribe<Page, PromptArguments>(subscriber, Page.PromptSignalName);
            MessagingCenter.Subscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName, (page, args) => Alert(args));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(subscriber, Page.ActionSheetSignalName, (page, args) => ActionSheet(args));
            MessagingCenter.Subscribe<Page, PromptArguments>(subscriber, Page.PromptSignalName, (page, args) => Prompt(args));
        }

        /// <summary>The page the user sees: the top modal page, or the main page.</summary>
        public static Page Top
        {
            get
            {
                var modals = Application?.MainPage?.Navigation.ModalStack;
                return modals != null && modals.Count > 0 ? modals.Last() : Application?.MainPage;
            }
        }

        static void Track(Element root)
        {
            Enable(root);
            root.DescendantAdded += (s, e) => Enable(e.Element);
        }

        static void Enable(Element element)
        {
            if (element is VisualElement visual)
                visual.IsPlatformEnabled = true;
            if (element is NavigationPage navigation)
            {
                navigation.Pushed += (s, e) =>
                {
                    var stack = navigation.Navigation.NavigationStack;
                    if (stack.Count > 1)
                        Disappear(stack[stack.Count - 2]);
                    Appear(e.Page);
                };
                navigation.Popped += (s, e) =>
                {
                    Disappear(e.Page);
                    Appear(navigation.CurrentPage);
                };
                navigation.PoppedToRoot += (s, e) =>
                {
                    foreach (var page in ((PoppedToRootEventArgs)e).PoppedPages)
                        Disappear(page);
                    Appear(navigation.CurrentPage);
                };
            }
            if (element is TabbedPage tabbed)
            {
                tabbed.PropertyChanging += (s, e) =>
                {
                    if (e.PropertyName == nameof(TabbedPage.CurrentPage) && tabbed.CurrentPage != null)
                        Disappear(tabbed.CurrentPage);
                };
                tabbed.CurrentPageChanged += (s, e) => Appear(tabbed.CurrentPage);
            }
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
                Enable(child);
        }

        /// <summary>The page shown inside a container page.</summary>
        static Page Inner(Page page)
        {
            switch (page)
            {
                case NavigationPage navigation: return navigation.CurrentPage;
                case MasterDetailPage masterDetail: return masterDetail.Detail;
                case TabbedPage tabbed: return tabbed.CurrentPage;
                default: return null;
            }
        }

        static void Appear(Page page)
        {
            for (; page != null; page = Inner(page))
                page.SendAppearing();
        }

        static void Disappear(Page page)
        {
            for (; page != null; page = Inner(page))
                page.SendDisappearing();
        }

        /// <summary>A one-button alert is only shown; with two buttons the answer line picks one (its text, or 1 for the first).</summary>
        static void Alert(AlertArguments args)
        {
            var buttons = string.Concat(new[] { args.Accept, args.Cancel }.Where(b => b != null).Select(b => $" [{b}]"));
            var text = $"[alert] {args.Title}: {args.Message}{buttons}";
            if (args.Accept == null || args.Cancel == null)
            {
                AndroidHost.Print(text);
                args.SetResult(args.Accept != null);
                return;
            }
            var answer = AndroidHost.Ask(text)?.Trim();
            args.SetResult(answer == "1" || string.Equals(answer, args.Accept, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The answer line is a button's number or text; anything else cancels.</summary>
        static void ActionSheet(ActionSheetArguments args)
        {
            var buttons = (args.Buttons ?? Enumerable.Empty<string>()).Concat(new[] { args.Destruction, args.Cancel })
                .Where(b => !string.IsNullOrEmpty(b)).ToList();
            var sb = new StringBuilder($"[action sheet] {args.Title}");
            for (int i = 0; i < buttons.Count; i++)
                sb.Append($"\n  {i + 1}. {buttons[i]}");
            var answer = AndroidHost.Ask(sb.ToString())?.Trim();
            string chosen = int.TryParse(answer, out var n) && n >= 1 && n <= buttons.Count
                ? buttons[n - 1]
                : buttons.FirstOrDefault(b => string.Equals(b, answer, StringComparison.OrdinalIgnoreCase));
            args.SetResult(chosen ?? args.Cancel);
        }

        /// <summary>The answer line is the text typed; the cancel text cancels.</summary>
        static void Prompt(PromptArguments args)
        {
            var answer = AndroidHost.Ask($"[prompt] {args.Title}: {args.Message} ({args.Placeholder})");
            args.SetResult(answer == null || answer.Trim() == args.Cancel ? null : answer);
        }
    }

    public class ConsolePlatformServices : IPlatformServices
    {
        public bool IsInvokeRequired => Thread.CurrentThread != AndroidHost.MainLoop.Thread;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// Always Light in this stub. The real service reports the device's current light or dark
        /// setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => AndroidHost.MainLoop.Post(_ => action(), null);

        public Ticker CreateTicker() => new ConsoleTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small:
                case NamedSize.Caption: return 12;
                case NamedSize.Medium:
                case NamedSize.Body: return 16;
                case NamedSize.Large: return 20;
                case NamedSize.Subtitle: return 18;
                case NamedSize.Header: return 22;
                case NamedSize.Title: return 24;
                default: return 14;
            }
        }

        /// <summary>
        /// Every name gives Color.Default in this stub. The real service looks the name up among
        /// the platform's named colors.
        /// </summary>
        public Color GetNamedColor(string name) => Color.Default;

        /// <summary>
        /// The cancellation token is ignored in this stub. The real service passes it on to the
        /// download.
        /// </summary>
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => new HttpClient().GetStreamAsync(uri);

        /// <summary>
        /// Throws in this stub. The real service returns the app's isolated storage, which
        /// Application.Properties is saved to.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException("The app keeps no Forms properties on this device.");

        /// <summary>The device has no browser or store: a link opened is printed.</summary>
        public void OpenUriAction(Uri uri) => AndroidHost.Print($"[open] {uri.OriginalString}");

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => AndroidHost.MainLoop.Post(__ =>
            {
                if (callback())
                    timer.Change(interval, Timeout.InfiniteTimeSpan);
                else
                    timer.Dispose();
            }, null), null, interval, Timeout.InfiniteTimeSpan);
        }

        public void QuitApplication() => AndroidHost.Kill();

        /// <summary>
        /// Every view measures 100 by 40 in this stub, whatever the constraints. The real service
        /// measures the native view against the constraints it is given.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 40));
    }

    public class ConsoleDeviceInfo : DeviceInfo
    {
        /// <summary>
        /// Fixed sizes in this stub. The real values come from the device's display metrics.
        /// </summary>
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(360, 640);
        public override double ScalingFactor => 3;
    }

    public class ConsoleTicker : Ticker
    {
        Timer timer;

        protected override void EnableTimer() =>
            timer = new Timer(_ => AndroidHost.MainLoop.Post(__ => SendSignals(), null), null, 0, 16);

        protected override void DisableTimer()
        {
            timer?.Dispose();
            timer = null;
        }
    }

    public class ConsoleSystemResources : ISystemResourcesProvider
    {
        /// <summary>
        /// Empty in this stub. The real provider fills the dictionary with the platform's device
        /// styles, such as the title and body text styles.
        /// </summary>
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
