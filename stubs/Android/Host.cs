// Stand-in for the Android host process: the main thread's message loop, the app's package (read
// from the head's AndroidManifest.xml), its private folder, and the console that plays the screen's
// dialogs. stubs/Device and the tests drive it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;

namespace Android.Host
{
    /// <summary>
    /// The app's main (UI) thread: work posted to it runs on the thread that calls RunUntilIdle.
    /// </summary>
    public sealed class MainLoop : SynchronizationContext
    {
        readonly BlockingCollection<(SendOrPostCallback, object)> queue = new BlockingCollection<(SendOrPostCallback, object)>();
        public Thread Thread { get; private set; }

        public void Attach()
        {
            HttpRequests.Listen();
            Thread = Thread.CurrentThread;
            SetSynchronizationContext(this);
        }

        public override void Post(SendOrPostCallback d, object state) => queue.Add((d, state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Thread.CurrentThread == Thread)
                d(state);
            else
                using (var done = new ManualResetEventSlim())
                {
                    Post(s => { try { d(s); } finally { done.Set(); } }, state);
                    done.Wait();
                }
        }

        public override SynchronizationContext CreateCopy() => this;

        /// <summary>
        /// Runs posted work until none is left: the loop is idle once nothing has been posted for three
        /// short waits in a row with no HTTP request of the app's in flight, or after
        /// <paramref name="longWait"/> with nothing posted.
        /// </summary>
        public void RunUntilIdle(TimeSpan? longWait = null)
        {
            var shortWait = TimeSpan.FromMilliseconds(100);
            var patience = longWait ?? TimeSpan.FromSeconds(30);
            var waited = TimeSpan.Zero;
            int quiet = 0;
            while (!AndroidHost.Killed)
            {
                if (queue.TryTake(out var work, shortWait))
                {
                    waited = TimeSpan.Zero;
                    quiet = 0;
                    work.Item1(work.Item2);
                    continue;
                }
                waited += shortWait;
                quiet = HttpRequests.InFlight == 0 ? quiet + 1 : 0;
                if (quiet >= 3 || waited >= patience)
                    return;
            }
        }
    }

    /// <summary>Counts the HTTP requests in flight, from the events System.Net.Http reports.</summary>
    static class HttpRequests
    {
        static int inFlight;

        public static int InFlight => Volatile.Read(ref inFlight);

        static HttpRequests() => System.Diagnostics.DiagnosticListener.AllListeners.Subscribe(new Observer<System.Diagnostics.DiagnosticListener>(listener =>
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
                listener.Subscribe(new Observer<KeyValuePair<string, object>>(e =>
                {
                    if (e.Key == "System.Net.Http.HttpRequestOut.Start")
                        Interlocked.Increment(ref inFlight);
                    else if (e.Key == "System.Net.Http.HttpRequestOut.Stop")
                        Interlocked.Decrement(ref inFlight);
                }), name => name.StartsWith("System.Net.Http.HttpRequestOut"));
        }));

        public static void Listen() { }

        sealed class Observer<T> : IObserver<T>
        {
            readonly Action<T> next;

            public Observer(Action<T> next) { this.next = next; }

            public void OnNext(T value) => next(value);
            public void OnError(Exception error) { }
            public void OnCompleted() { }
        }
    }

    public static class AndroidHost
    {
        static XDocument manifest;
        static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";

        public static MainLoop MainLoop { get; } = new MainLoop();

        /// <summary>The app's private folder (accounts, push token, saved pictures).</summary>
        public static string PersonalFolder { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".daltavo");

        /// <summary>Set once the app has killed its own process; the device then stops.</summary>
        public static bool Killed { get; internal set; }

        public static string ManifestPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml");

        static XDocument Manifest => manifest ?? (manifest = XDocument.Load(ManifestPath));

        public static string PackageName => (string)Manifest.Root.Attribute("package");

        public static int VersionCode => (int)Manifest.Root.Attribute(AndroidNs + "versionCode");

        public static string VersionName => (string)Manifest.Root.Attribute(AndroidNs + "versionName");

        public static IEnumerable<string> Permissions =>
            Manifest.Root.Elements("uses-permission").Select(e => (string)e.Attribute(AndroidNs + "name"));

        /// <summary>Activities started, the newest last.</summary>
        public static List<App.Activity> Activities { get; } = new List<App.Activity>();

        /// <summary>Starts the activity marked MainLauncher in the app's assembly, as the launcher does.</summary>
        public static App.Activity Launch(System.Reflection.Assembly app)
        {
            var launcher = app.GetTypes().Single(t => t.GetCustomAttributes(typeof(App.ActivityAttribute), false)
                .Cast<App.ActivityAttribute>().Any(a => a.MainLauncher));
            return StartActivity(launcher);
        }

        internal static App.Activity StartActivity(Type type)
        {
            var activity = (App.Activity)Activator.CreateInstance(type, true);
            Activities.Add(activity);
            activity.PerformCreate(null);
            return activity;
        }

        /// <summary>Clears what a previous run left in this process (used when a test starts the app again).</summary>
        public static void Reset()
        {
            Activities.Clear();
            Killed = false;
            manifest = null;
            Locations.LocationManager.Device.Clear();
            Xamarin.Forms.Application.Current = null;
        }

        public static void Print(string line) => Console.WriteLine(line);

        /// <summary>Shows a question on the console and returns the next input line (null at end of input).</summary>
        public static string Ask(string question)
        {
            Console.WriteLine(question);
            return Console.ReadLine();
        }

        internal static void Kill() => Killed = true;
    }
}
