using System.Net;
using CyraVex.API.Interfaces;
using CyraVex.API.Providers.Endpoints;
using CyraVex.Models.V2;
using CyraVex.Services;
using Xunit;
using static CyraVex.Tests.StubApiFixture;

namespace CyraVex.Tests;

/// <summary>
/// The failure mapping and the token refresh that every feature rests on.
/// </summary>
[Collection("api")]
public class ErrorPathTests(StubApiFixture api)
{
    [Fact]
    public async Task RefusedCallBecomesAnErrorWrapperWithTheServersMessage()
    {
        var result = await Resolve<AuthorizationApiProvider>().Authorize(new LoginModel { email = "user@example.com", password = "wrong" });

        Assert.False(result.Success);
        Assert.Equal("Wrong email or password", result.ErrorMessage);
        Assert.Equal(400, result.ErrorCode);
        Assert.Equal(HttpStatusCode.BadRequest, result.StatusCode);
    }

    [Fact]
    public async Task UnreachableServiceBecomesAnErrorWrapperWithoutStatus()
    {
        // The test relies on nothing answering at this address, so the call fails before any HTTP
        // status arrives. The wrapper then carries ErrorCode 0 and no StatusCode.
        var result = await new ApplicationApiProvider("http://127.0.0.1:9").GetServerListAsync();

        Assert.False(result.Success);
        Assert.Equal(0, result.ErrorCode);
        Assert.Null(result.StatusCode);
        Assert.False(string.IsNullOrEmpty(result.ErrorMessage));
    }

    [Fact]
    public async Task RefusalWithoutAnErrorBodyBecomesAnErrorWrapper()
    {
        // The stand-in answers a path it does not serve with 404 and an empty body.
        var elsewhere = DependencyService.ApiBaseAddress + "/elsewhere";

        var refresh = await new RefreshAuthorizationApiProvider(elsewhere).RefreshCurrentTokenAsync("unknown");
        var call = await new ApplicationApiProvider(elsewhere).GetServerListAsync();

        Assert.False(refresh.Success || call.Success);
        Assert.Equal(HttpStatusCode.NotFound, refresh.StatusCode);
        Assert.Equal(HttpStatusCode.NotFound, call.StatusCode);
    }

    [Fact]
    public async Task RefusedRefreshKeepsTheOldTokenAndTheCallFailsOnce()
    {
        await api.SignInNewUserAsync();
        var store = Resolve<ITokenStore>();
        await store.SaveTokenAsync("expired");
        await store.SaveRefreshTokenAsync("unknown");

        Assert.Equal("expired", await Resolve<ITokenProvider>().RefreshTokenAsync());
        // The refresh was refused and handed back the stored "expired" token, so this call's 401
        // comes back as the result, and both planted tokens stay in the store unchanged.
        var result = await Resolve<ApplicationApiProvider>().GetServerListAsync();

        Assert.Equal(HttpStatusCode.Unauthorized, result.StatusCode);
        Assert.Equal("expired", await store.GetTokenAsync());
        Assert.Equal("unknown", await store.GetRefreshTokenAsync());
    }
}
