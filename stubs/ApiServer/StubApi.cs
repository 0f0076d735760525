// Stand-in for the VPN service's HTTP API, which can't be had here: an ASP.NET Core minimal API
// serving every path the program calls, with its state in memory and its servers, invite codes and
// first users in data.json. A code that the service would e-mail is printed on the console instead.
// Settings: TokenLifetime (access tokens expire after it, default 00:15:00), TrafficLimit (bytes per
// user, default 1 GiB) and Version (what the version check reports, default 1.0.0). It serves the
// privacy page and, at /socket, the notification socket (Program.cs sends each console line to it).
using CyraVex.API;
using CyraVex.Models;
using CyraVex.Models.Models.V2;
using CyraVex.Models.V2;

namespace CyraVex.Stubs.ApiServer;

public static class StubApi
{
    public static WebApplication Create(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        var config = builder.Configuration;
        builder.Services.AddSingleton(new Store(
            TimeSpan.Parse(config["TokenLifetime"] ?? "00:15:00"),
            long.Parse(config["TrafficLimit"] ?? "1073741824"),
            config["Version"] ?? "1.0.0",
            Path.Combine(AppContext.BaseDirectory, "data.json")));
        builder.Services.AddSingleton<Notices>();
        var app = builder.Build();
        var store = app.Services.GetRequiredService<Store>();

        app.UseWebSockets();
        app.Map("/socket", async (HttpContext context, Notices notices) =>
        {
            if (!context.WebSockets.IsWebSocketRequest)
                return Results.BadRequest();
            await notices.KeepAsync(await context.WebSockets.AcceptWebSocketAsync());
            return Results.Empty;
        });
        app.MapGet(ApiConstants.PrivacyPolicyUri, () => Results.Content(
            "<!DOCTYPE html><html><head><title>Privacy policy</title></head><body><h1>Privacy policy</h1>" +
            "<p>The service keeps your e-mail address and the traffic you use, and nothing of what you send.</p></body></html>",
            "text/html"));

        // Every handler runs under the store's lock.
        void Post<T>(string path, Func<T, HttpRequest, IResult> handle) =>
            app.MapPost(path, (T body, HttpRequest request) => { lock (store) return handle(body, request); });
        void PostEmpty(string path, Func<HttpRequest, IResult> handle) =>
            app.MapPost(path, (HttpRequest request) => { lock (store) return handle(request); });
        void Get(string path, Func<HttpRequest, IResult> handle) =>
            app.MapGet(path, (HttpRequest request) => { lock (store) return handle(request); });

        Post<RegisterModel>(ApiConstants.RegistrationUri, (model, _) =>
        {
            if (string.IsNullOrWhiteSpace(model.email) || (model.password?.Length ?? 0) < 6)
                return Error(400, "An email and a password of at least 6 characters are needed");
            if (store.Users.TryGetValue(model.email, out var known) && known.Active)
                return Error(409, "This email is already registered");
            store.Add(new User { Email = model.email, Password = model.password!, Active = false });
            store.SendCode(model.email);
            return Results.Ok(new AuthModel { success = true });
        });
        Post<RegisterModel>(ApiConstants.RegistrationConfirmationUri, (model, _) =>
        {
            if (!store.CodeMatches(model.email, model.code) || !store.Users.TryGetValue(model.email!, out var user) || user.Password != model.password)
                return Error(400, "Wrong code");
            user.Active = true;
            store.Codes.Remove(user.Email);
            return Results.Ok(store.IssueTokens(user));
        });
        Post<LoginModel>(ApiConstants.AuthorizationUri, (model, _) =>
        {
            var user = store.SignedIn(model.email, model.password);
            if (user == null)
                return Error(400, "Wrong email or password");
            if (!user.TwoFactorAuth)
                return Results.Ok(store.IssueTokens(user));
            store.SendCode(user.Email);
            return Results.Ok(new AuthModel { success = true, twoFactorAuth = true });
        });
        Post<LoginModel>(ApiConstants.AuthorizationConfirmationUri, (model, _) =>
        {
            var user = store.SignedIn(model.email, model.password);
            if (user == null || !store.CodeMatches(user.Email, model.code))
                return Error(400, "Wrong code");
            store.Codes.Remove(user.Email);
            return Results.Ok(store.IssueTokens(user));
        });
        // The identity token itself names the account of that service; its first use creates it.
        Post<ServiceAuthRequestModel>(ApiConstants.AuthorizationServiceUri, (model, _) =>
        {
            if (string.IsNullOrWhiteSpace(model.token))
                return Error(400, "No identity token");
            var email = $"{model.token}@service{model.service}";
            if (!store.Users.TryGetValue(email, out var user))
                store.Add(user = new User { Email = email, Password = Guid.NewGuid().ToString() });
            return Results.Ok(store.IssueTokens(user));
        });
        Post<RecoveryPassRequestModel>(ApiConstants.RecoveryPasswordUri, (model, _) =>
        {
            if (model.email == null || !store.Users.TryGetValue(model.email, out var user) || !user.Active)
                return Error(404, "No account with this email");
            store.SendCode(user.Email);
            return Results.Ok(new RecoveryPassResponceModel { success = true });
        });
        Post<RecoveryPassRequestModel>(ApiConstants.RecoveryPasswordConfirmationUri, (model, _) =>
            store.CodeMatches(model.email, model.code) ? Results.Ok(new RecoveryPassResponceModel { success = true }) : Error(400, "Wrong code"));
        Post<RecoveryPassRequestModel>(ApiConstants.RecoveryPasswordUpdateUri, (model, _) =>
        {
            if (!store.CodeMatches(model.email, model.code) || !store.Users.TryGetValue(model.email!, out var user))
                return Error(400, "Wrong code");
            if ((model.password?.Length ?? 0) < 6)
                return Error(400, "The password needs at least 6 characters");
            user.Password = model.password!;
            store.Codes.Remove(user.Email);
            return Results.Ok(store.IssueTokens(user));
        });
        PostEmpty(ApiConstants.RefreshTokenUri, request =>
        {
            var user = store.TakeRefreshToken(Bearer(request));
            return user == null ? Error(401, "Invalid refresh token") : Results.Ok(store.IssueTokens(user));
        });
        Get(ApiConstants.GetFingerprintUri, _ => Results.Ok(new FingerprintModel { fingerprint = Guid.NewGuid().ToString("N") }));
        Get(ApiConstants.CheckVersionUri, _ => Results.Ok(new VersionModel { version = store.Version }));

        // The calls below need a valid access token.
        IResult Authorized(HttpRequest request, Func<User, IResult> handle)
        {
            var user = store.ByAccessToken(Bearer(request));
            return user == null ? Error(401, "Invalid or expired token") : handle(user);
        }
        Get(ApiConstants.GetUserUri, request => Authorized(request, user => Results.Ok(new UserModel { id = user.Id, email = user.Email })));
        PostEmpty(ApiConstants.DeleteAccountUri, request => Authorized(request, user =>
        {
            store.Remove(user);
            return Results.Ok(new DeleteAccountResponseModel { success = true });
        }));
        Get(ApiConstants.ServersListUri, request => Authorized(request, _ => Results.Ok(new ServerListModel { success = true, servers = store.Servers })));
        Post<ConnectServerRequestModel>(ApiConstants.ConnectUri, (model, request) => Authorized(request, user =>
        {
            if (store.Servers.All(s => s.Id != model.serverId))
                return Error(404, "No such server");
            if (user.UsedTraffic >= store.TrafficLimit)
                return Error(403, "No traffic left");
            user.ConnectedServer = model.serverId;
            return Results.Ok(new ConnectServerResponseModel { success = true });
        }));
        Post<DisconnectServerRequestModel>(ApiConstants.DisconnectUri, (model, request) => Authorized(request, user =>
        {
            if (user.ConnectedServer != model.serverId)
                return Error(400, "Not connected to this server");
            user.ConnectedServer = null;
            return Results.Ok(new DisconnectServerResponseModel { success = true });
        }));
        Post<TrafficRequestModel>(ApiConstants.SendTrafficUri, (model, request) => Authorized(request, user =>
        {
            user.UsedTraffic += Math.Max(0, model.traffic);
            return Results.Ok(new TrafficResponseModel { success = true, limit = store.TrafficLimit, remaining = Math.Max(0, store.TrafficLimit - user.UsedTraffic) });
        }));
        Post<InviteModelReq>(ApiConstants.CheckInviteUri, (model, request) => Authorized(request, _ =>
            model.code != null && store.InviteCodes.Contains(model.code) ? Results.Ok(new InviteModelRes { success = true }) : Error(404, "Invalid code")));

        return app;
    }

    private static string? Bearer(HttpRequest request)
    {
        var header = request.Headers.Authorization.ToString();
        return header.StartsWith("Bearer ") ? header["Bearer ".Length..] : null;
    }

    private static IResult Error(int status, string message)
    {
        return Results.Json(new ErrorModel { error = message, errorCode = status }, statusCode: status);
    }
}
