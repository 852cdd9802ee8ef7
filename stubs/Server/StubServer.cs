// The back end stand-in: an ASP.NET Core minimal API that answers for every host the app calls
// (DALTAVO_SERVER points the app here). Each area's endpoints are mapped by its own file.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace DALTAVO.Server
{
    public static class StubServer
    {
        public const string DefaultUrl = "http://127.0.0.1:5080";

        /// <summary>Paths the app calls without a token.</summary>
        static readonly string[] OpenPaths = { "/token", "/api/mobile/versioncode", "/api/stockitem" };

        public static WebApplication Create(string[] args, State state = null, bool quiet = false)
        {
            var builder = WebApplication.CreateBuilder(args);
            if (!args.Any(a => a.StartsWith("--urls")))
                builder.WebHost.UseUrls(DefaultUrl);
            builder.Logging.ClearProviders();
            if (!quiet)
                builder.Logging.AddConsole().SetMinimumLevel(LogLevel.Warning);
            state = state ?? State.Load(Path.Combine(AppContext.BaseDirectory, "seed.json"));
            builder.Services.AddSingleton(state);
            var app = builder.Build();
            // Every call but these few must carry a token the server issued.
            app.Use(async (context, next) =>
            {
                var path = context.Request.Path.Value ?? "";
                if (!OpenPaths.Any(p => path.Equals(p, StringComparison.OrdinalIgnoreCase)) && state.UserOf(context.Request) == null)
                    await Unauthorized().ExecuteAsync(context);
                else
                    await next();
            });
            app.MapAccount(state);
            app.MapJobs(state);
            app.MapOrganization(state);
            app.MapDelivery(state);
            app.MapCloseJob(state);
            app.MapReturns(state);
            app.MapFallback((HttpRequest request) => Error(404, $"No endpoint {request.Method} {request.Path}"));
            return app;
        }

        /// <summary>Starts a server on a free loopback port; returns it and its address.</summary>
        public static async Task<(WebApplication App, string Url)> StartAsync(State state)
        {
            var app = Create(new[] { "--urls=http://127.0.0.1:0" }, state, quiet: true);
            await app.StartAsync();
            var url = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            return (app, url);
        }

        /// <summary>The user of the request's token, or null when it has none the server knows.</summary>
        public static User UserOf(this State state, HttpRequest request)
        {
            var header = request.Headers.Authorization.ToString();
            var token = header.Split(' ', StringSplitOptions.RemoveEmptyEntries).LastOrDefault();
            lock (state)
                return token != null && state.Tokens.TryGetValue(token, out var user) ? user : null;
        }

        /// <summary>The job when the caller may change it: his own, or any job for a user of Software Development (the app's sysadmin); else null.</summary>
        public static Job JobOf(this State state, HttpRequest request, Guid id)
        {
            var user = state.UserOf(request);
            return state.Jobs.FirstOrDefault(j => j.OutboundRequestId == id && (j.Technician == user.UserName || user.OrganizationName == "Software Development"));
        }

        /// <summary>A JSON error body as the app's clients parse it.</summary>
        public static IResult Error(int status, string message) =>
            Results.Json(new { Message = message, ExceptionMessage = (string)null }, statusCode: status);

        /// <summary>The {Result, Message} answer of the mobile endpoints.</summary>
        public static object Mrm(bool result, string message) => new { Result = result, Message = message };

        public static IResult Unauthorized() => Error(401, "Authorization has been denied for this request.");
    }
}
