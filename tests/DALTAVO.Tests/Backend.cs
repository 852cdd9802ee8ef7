using System;
using System.IO;
using DALTAVO.Server;
using Microsoft.AspNetCore.Builder;

namespace DALTAVO.Tests
{
    /// <summary>The stub back end on a free loopback port, with fresh seeded state; the app is pointed at it through DALTAVO_SERVER.</summary>
    public sealed class Backend : IDisposable
    {
        readonly WebApplication app;

        public Backend(Action<State> change = null)
        {
            State = State.Load(Path.Combine(AppContext.BaseDirectory, "seed.json"));
            change?.Invoke(State);
            (app, Url) = System.Threading.Tasks.Task.Run(() => StubServer.StartAsync(State)).GetAwaiter().GetResult();
            Environment.SetEnvironmentVariable("DALTAVO_SERVER", Url);
        }

        public State State { get; }
        public string Url { get; }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("DALTAVO_SERVER", null);
            System.Threading.Tasks.Task.Run(() => app.StopAsync()).GetAwaiter().GetResult();
        }
    }
}
