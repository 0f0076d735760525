/*
 * Starts the StubApi web application once for the test collection and wires the program's services
 * to its address. It also gives tests locked access to the server's Store for accounts and mailed
 * codes.
 */
using CyraVex.API.Interfaces;
using CyraVex.API.Providers.Endpoints;
using CyraVex.Services;
using CyraVex.Stubs.ApiServer;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Unity;
using Xunit;

namespace CyraVex.Tests;

/// <summary>
/// Starts the stand-in API on 127.0.0.1 with short-lived access tokens and joins the program's
/// services to it as the start does.
/// </summary>
public sealed class StubApiFixture : IAsyncLifetime
{
    public static readonly TimeSpan TokenLifetime = TimeSpan.FromSeconds(2);

    private WebApplication _app = null!;

    public Store Store { get; private set; } = null!;

    public async Task InitializeAsync()
    {
        // Port 0 lets the system pick a free port; the token lifetime is passed as a setting so
        // expiry can be tested within seconds.
        _app = StubApi.Create(["--urls", "http://127.0.0.1:0", "--TokenLifetime", TokenLifetime.ToString()]);
        await _app.StartAsync();
        Store = _app.Services.GetRequiredService<Store>();
        // The real bound address is only known after StartAsync, so services must be registered
        // here, after the start.
        DependencyService.RegisterServices(_app.Urls.First());
    }

    public async Task DisposeAsync() => await _app.DisposeAsync();

    public static T Resolve<T>() => DependencyService.Container.Resolve<T>();

    /// <summary>
    /// Signs in a new account of its own through the program's sign-in.
    /// </summary>
    public async Task<string> SignInNewUserAsync()
    {
        var email = $"{Guid.NewGuid():N}@example.com";
        // Each access to Store takes its lock, so these reads and writes do not interleave with
        // other code locking the same object.
        lock (Store)
        {
            Store.Add(new User { Email = email, Password = "secret1" });
        }
        var result = await Resolve<AuthorizationApiProvider>().Authorize(new() { email = email, password = "secret1" });
        Assert.True(result.Success && result.Data.success);
        return email;
    }

    public string? CodeSentTo(string email)
    {
        lock (Store)
        {
            // Returns null when no code has been recorded for that email.
            return Store.Codes.GetValueOrDefault(email);
        }
    }

    public User UserOf(string email)
    {
        lock (Store)
        {
            return Store.Users[email];
        }
    }

    public static Task<string> CurrentTokenAsync() => Resolve<ITokenStore>().GetTokenAsync();
}

/// <summary>
/// Classes marked with the "api" collection share one fixture instance, started before their first
/// test and disposed after their last.
/// </summary>
[CollectionDefinition("api")]
public class ApiCollection : ICollectionFixture<StubApiFixture>
{
}
