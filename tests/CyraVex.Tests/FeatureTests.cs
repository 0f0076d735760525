/*
 * Drives each feature end to end against the StubApi server, calling the providers and services
 * that the fixture resolves from DependencyService's container, and checking both what they return
 * and the state left in the token store and on the server. Every test except the sign-in and
 * sign-up ones first signs in an account of its own with SignInNewUserAsync, so that tests sharing
 * the one container and server do not depend on each other's accounts. Codes the server would mail
 * are read back from its Store with CodeSentTo. Then they are fed into the confirming call.
 */
using CyraVex.Api.Client;
using CyraVex.API.Interfaces;
using CyraVex.API.Providers.Endpoints;
using CyraVex.Models;
using CyraVex.Models.Enums;
using CyraVex.Models.Models.V2;
using CyraVex.Models.V2;
using CyraVex.Services.Local;
using Xunit;
using static CyraVex.Tests.StubApiFixture;

namespace CyraVex.Tests;

/// <summary>
/// One test a feature, through the providers and services as DependencyService joins them.
/// </summary>
[Collection("api")]
public class FeatureTests(StubApiFixture api)
{
    /// <summary>
    /// Resolved afresh on each use from the one container shared by the whole collection, so every
    /// test talks to the same registered provider and token store.
    /// </summary>
    private static AuthorizationApiProvider Auth => Resolve<AuthorizationApiProvider>();
    private static ApplicationApiProvider App => Resolve<ApplicationApiProvider>();

    [Fact]
    public async Task SignInStoresTheSessionTokens()
    {
        var result = await Auth.Authorize(new LoginModel { email = "user@example.com", password = "secret1" });

        // The account's password has no second step, so the first call already yields tokens.
        Assert.True(result.Success && result.Data.success && !result.Data.twoFactorAuth);
        // The provider must have saved the returned token, not just passed it back.
        Assert.Equal(result.Data.token, await CurrentTokenAsync());
        Assert.Equal(result.Data.refreshToken, await Resolve<ITokenStore>().GetRefreshTokenAsync());
    }

    [Fact]
    public async Task TwoFactorSignInNeedsTheMailedCode()
    {
        var login = new LoginModel { email = "twofactor@example.com", password = "secret2" };
        var first = await Auth.Authorize(login);
        Assert.True(first.Data.twoFactorAuth);
        // No token is issued until the mailed code is confirmed.
        Assert.Null(first.Data.token);

        login.code = api.CodeSentTo(login.email);
        var confirmed = await Auth.ConfirmAuthorize(login);

        Assert.True(confirmed.Success && confirmed.Data.success);
        Assert.Equal(confirmed.Data.token, await CurrentTokenAsync());
    }

    [Fact]
    public async Task SignUpIsConfirmedWithTheMailedCode()
    {
        var model = new RegisterModel { email = $"{Guid.NewGuid():N}@example.com", password = "secret1" };
        Assert.True((await Auth.SignUpAsync(model)).Data.success);
        // An unconfirmed account cannot yet sign in.
        Assert.False((await Auth.Authorize(new LoginModel { email = model.email, password = model.password })).Success);

        model.code = api.CodeSentTo(model.email);
        var confirmed = await Auth.ConfirmSignUpAsync(model);

        Assert.True(confirmed.Success && confirmed.Data.success);
        Assert.Equal(confirmed.Data.token, await CurrentTokenAsync());
        Assert.True((await Auth.Authorize(new LoginModel { email = model.email, password = model.password })).Success);
    }

    [Fact]
    public async Task PasswordRecoverySetsTheNewPassword()
    {
        var email = await api.SignInNewUserAsync();
        var model = new RecoveryPassRequestModel { email = email };
        Assert.True((await Auth.RecoveryPassMailRequestAsync(model)).Data.success);
        model.code = api.CodeSentTo(email);
        // The code must be confirmed before the new password is accepted.
        Assert.True((await Auth.RecoveryPassMailConfirmAsync(model)).Data.success);

        model.password = "newSecret";
        var updated = await Auth.RecoveryPassUpdatePassAsync(model);

        Assert.True(updated.Success && updated.Data.success);
        Assert.Equal(updated.Data.token, await CurrentTokenAsync());
        // Only the new password works afterwards, which shows the update reached the server rather
        // than just returning a token.
        Assert.False((await Auth.Authorize(new LoginModel { email = email, password = "secret1" })).Success);
        Assert.True((await Auth.Authorize(new LoginModel { email = email, password = "newSecret" })).Success);
    }

    [Fact]
    public async Task ServiceSignInUsesTheIdentityToken()
    {
        var result = await Auth.ServiceAuthorizeAsync(new ServiceAuthRequestModel { service = 1, token = "apple-identity" });

        Assert.True(result.Success && result.Data.success);
        Assert.Equal(result.Data.token, await CurrentTokenAsync());
        // The server derives the account's email from the identity token and the service number,
        // as this expected value shows.
        Assert.Equal("apple-identity@service1", (await Resolve<UserApiProvider>().GetUserAsync()).Data.email);
    }

    [Fact]
    public async Task ExpiredTokenIsRefreshedAndTheCallResent()
    {
        await api.SignInNewUserAsync();
        var expired = await CurrentTokenAsync();
        // Waiting 2.5 seconds, half a second past the two-second lifetime, leaves the stored
        // access token expired before the next call.
        await Task.Delay(TokenLifetime + TimeSpan.FromMilliseconds(500));

        var result = await App.GetServerListAsync();

        Assert.True(result.Success);
        // The call can only succeed if the client refreshed the token and resent it, so the stored
        // token must now differ.
        Assert.NotEqual(expired, await CurrentTokenAsync());
    }

    [Fact]
    public async Task FetchedUserReachesGlobalServiceAndItsUpdater()
    {
        var email = await api.SignInNewUserAsync();
        var global = Resolve<GlobalService>();
        var signedIn = new AuthModel { success = true };
        global.CurrentAuthModel = signedIn;
        var updater = new Updater();

        // Initializing pushes the current auth model to the updater at once.
        global.InitializeUpdater(updater);
        Assert.Same(signedIn, updater.CurrentAuthModel);

        await Resolve<UserApiProvider>().GetUserAsync();

        // Fetching the user alone must carry the user's model into the updater, through
        // GlobalService, with the current token beside it.
        Assert.Equal(email, updater.CurrentAuthModel?.userModel?.email);
        Assert.Same(global.CurrentAuthModel, updater.CurrentAuthModel);
        Assert.Equal(await CurrentTokenAsync(), updater.CurrentAuthModel?.token);
    }

    [Fact]
    public async Task DeletedAccountCanNoLongerSignIn()
    {
        var email = await api.SignInNewUserAsync();

        var result = await Resolve<UserApiProvider>().DeleteAccountAsync();

        Assert.True(result.Success && result.Data.success);
        Assert.False((await Auth.Authorize(new LoginModel { email = email, password = "secret1" })).Success);
    }

    [Fact]
    public async Task ServerListComesFromTheService()
    {
        await api.SignInNewUserAsync();

        var result = await App.GetServerListAsync();

        // Order and names are fixed by the server's seeded list; only ids 3 and 4 are marked
        // premium.
        Assert.Equal(["Germany", "Netherlands", "United States", "Japan"], result.Data.servers.Select(s => s.CountryServer));
        Assert.Equal([3, 4], result.Data.servers.Where(s => s.IsPremium).Select(s => s.Id));
    }

    [Fact]
    public async Task ConnectAndDisconnect()
    {
        var user = api.UserOf(await api.SignInNewUserAsync());

        Assert.True((await App.ConnectToServerAsync(new ConnectServerRequestModel { serverId = 2 })).Data.success);
        // The server records the connection on the user, which UserOf returns directly.
        Assert.Equal(2, user.ConnectedServer);
        Assert.True((await App.DisconnectFromServerAsync(new DisconnectServerRequestModel { serverId = 2 })).Data.success);
        Assert.Null(user.ConnectedServer);
    }

    [Fact]
    public async Task TrafficReportsLowerWhatRemains()
    {
        await api.SignInNewUserAsync();

        await App.SendTrafficStatisticsAsync(new TrafficRequestModel { traffic = 1000 });
        var result = await App.SendTrafficStatisticsAsync(new TrafficRequestModel { traffic = 24 });

        // Reports add up: 1000 then 24 give 1024 used, so remaining is the limit less 1024, not
        // less the last report alone.
        Assert.Equal(result.Data.limit - 1024, result.Data.remaining);
    }

    [Fact]
    public async Task InviteCodeIsChecked()
    {
        await api.SignInNewUserAsync();
        var client = Resolve<IApiClient>();

        Assert.True((await client.CheckInvite(new InviteModelReq { code = "000042" })).Data.success);
        var refused = await client.CheckInvite(new InviteModelReq { code = "999999" });
        // A refused code comes back as a failed result carrying the server's message, not as an
        // exception.
        Assert.False(refused.Success);
        Assert.Equal("Invalid code", refused.ErrorMessage);
    }

    [Fact]
    public async Task LogoutDisconnectsAConnectedSession()
    {
        var user = api.UserOf(await api.SignInNewUserAsync());
        var global = Resolve<GlobalService>();
        var connection = new Connection();
        global.InitializeConnectionUpdater(connection);
        var updater = new Updater();
        global.InitializeUpdater(updater);

        global.Logout();
        // With no connected proxy state, logout must not toggle the connection.
        Assert.Equal(0, connection.Toggles);

        await App.ConnectToServerAsync(new ConnectServerRequestModel { serverId = 1 });
        connection.ProxyState = ProxyState.Connected;
        global.Logout();

        // Once connected, logout toggles exactly once, and that toggle's disconnect clears the
        // server-side connection.
        Assert.Equal(1, connection.Toggles);
        Assert.Null(user.ConnectedServer);
        // Logout clears the auth model both in GlobalService and in the updater it was handed.
        Assert.Null(global.CurrentAuthModel);
        Assert.Null(updater.CurrentAuthModel);
    }

    /// <summary>
    /// Receives whatever auth model GlobalService assigns, so tests can see what it pushes.
    /// </summary>
    private class Updater : IUpdatedUser
    {
        public AuthModel CurrentAuthModel { get; set; } = null!;
    }

    /// <summary>
    /// A connection whose toggle disconnects through the provider, as the main screen's does.
    /// </summary>
    private class Connection : IConnection
    {
        public ProxyState ProxyState { get; set; }
        /// <summary>
        /// Counts OnConnect calls, which is how the logout test sees whether a toggle happened.
        /// </summary>
        public int Toggles { get; private set; }

        public void OnConnect()
        {
            Toggles++;
            // Blocks until the disconnect finishes, because Logout is called synchronously and the
            // test reads the user's connection right after it returns.
            App.DisconnectFromServerAsync(new DisconnectServerRequestModel { serverId = 1 }).GetAwaiter().GetResult();
        }
    }
}
