using System;
using System.IO;
using Android.Host;
using DALTAVO.Device;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DALTAVO.Tests
{
    /// <summary>Runs the app on the console device, as stubs/Device does, with its own private folder.</summary>
    public sealed class Phone : IDisposable
    {
        readonly TextReader stdin = Console.In;
        readonly TextWriter stdout = Console.Out;
        bool started;

        /// <summary>A new phone, or the same phone restarted when its private folder is given.</summary>
        public Phone(string personalFolder = null)
        {
            AndroidHost.Reset();
            AndroidHost.PersonalFolder = personalFolder ?? Path.Combine(Path.GetTempPath(), "daltavo-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(AndroidHost.PersonalFolder);
        }

        /// <summary>The last page the console printed.</summary>
        public static string LastScreen(string output) => output.Substring(output.LastIndexOf("=== "));

        /// <summary>Stores a login as a previous session would have.</summary>
        public void StoredLogin(string user, string fullName, string position) =>
            File.WriteAllText(Path.Combine(AndroidHost.PersonalFolder, "accounts.json"),
                $"{{\"mIOS\":[{{\"Username\":\"{user}\",\"Properties\":{{\"token\":\"Bearer t-{user}\",\"userName\":\"{user}\",\"fullName\":\"{fullName}\",\"expires\":\"\",\"position\":\"{position}\",\"organization\":\"Node A\"}}}}]}}");

        /// <summary>Starts the app and types the commands (one a line); returns all the console showed.</summary>
        public string Run(params string[] lines) => Run(new StringReader(string.Join("\n", lines)));

        /// <summary>As Run, with the back end changed just before the command given, as another phone would change it.</summary>
        public string Run(string before, Action change, params string[] lines) => Run(new Meanwhile(string.Join("\n", lines), before, change));

        sealed class Meanwhile : StringReader
        {
            readonly string before;
            readonly Action change;

            public Meanwhile(string text, string before, Action change) : base(text) => (this.before, this.change) = (before, change);

            public override string ReadLine()
            {
                var line = base.ReadLine();
                if (line == before)
                    change();
                return line;
            }
        }

        string Run(TextReader input)
        {
            var output = new StringWriter();
            Console.SetIn(input);
            Console.SetOut(output);
            try
            {
                ConsoleDevice.Main();
            }
            finally
            {
                Console.SetIn(stdin);
                Console.SetOut(stdout);
            }
            return output.ToString();
        }

        /// <summary>Starts the app, then runs one piece of its work on the main thread; console answers come from the lines given.</summary>
        public T Call<T>(System.Func<System.Threading.Tasks.Task<T>> work, params string[] answers)
        {
            Console.SetIn(new StringReader(string.Join("\n", answers) + "\n"));
            Console.SetOut(new StringWriter());
            if (!started)
                ConsoleDevice.Start();
            started = true;
            var task = work();
            AndroidHost.MainLoop.RunUntilIdle();
            Assert.True(task.IsCompleted, "the work did not finish");
            return task.Result;
        }

        public void Dispose()
        {
            Console.SetIn(stdin);
            Console.SetOut(stdout);
            if (Directory.Exists(AndroidHost.PersonalFolder))
                Directory.Delete(AndroidHost.PersonalFolder, true);
        }
    }
}
