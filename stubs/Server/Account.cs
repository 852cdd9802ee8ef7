// Start and account endpoints: sign-in token, sign-out, app version, push-notification token.
using System;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace DALTAVO.Server
{
    public static class Account
    {
        public static void MapAccount(this WebApplication app, State state)
        {
            app.MapPost("/token", (HttpRequest request) =>
            {
                var form = request.Form;
                if (form["grant_type"] != "password")
                    return Results.Json(new { error = "unsupported_grant_type", error_description = "grant_type must be password." }, statusCode: 400);
                var user = state.FindUser(form["username"]);
                if (user == null || user.Password != form["password"])
                    return Results.Json(new { error = "invalid_grant", error_description = "The user name or password is incorrect." }, statusCode: 400);
                var token = Guid.NewGuid().ToString("N");
                lock (state)
                    state.Tokens[token] = user;
                var now = DateTime.UtcNow;
                return Results.Json(new System.Collections.Generic.Dictionary<string, object>
                {
                    ["access_token"] = token,
                    ["token_type"] = "bearer",
                    ["expires_in"] = 86399,
                    ["userName"] = user.UserName,
                    [".issued"] = now.ToString("R"),
                    [".expires"] = now.AddDays(1).ToString("R"),
                    ["fullName"] = user.FullName,
                    ["OrganizationName"] = user.OrganizationName,
                    ["position"] = user.Position,
                });
            }).DisableAntiforgery();

            app.MapPost("/api/account/logout", (HttpRequest request) =>
            {
                lock (state)
                    state.Tokens.Remove(request.Headers.Authorization.ToString().Split(' ')[^1]);
                return Results.Ok();
            });

            app.MapGet("/api/mobile/versioncode", (string appname) =>
                appname != null && state.VersionCodes.TryGetValue(appname, out var code) ? Results.Json(code) : StubServer.Error(404, "Unknown app " + appname));

            app.MapPost("/api/mobile/notificationtoken", (HttpRequest request, string tokenType, string token) =>
            {
                var user = state.UserOf(request);
                if (string.IsNullOrEmpty(token))
                    return StubServer.Error(400, "token is required.");
                lock (state)
                    state.PushTokens[user.UserName] = (tokenType, token);
                return Results.Ok();
            });
        }
    }
}
