using CyraVex.Api.Client;
using CyraVex.API.Interfaces;
using CyraVex.API.Providers;
using CyraVex.API.Providers.Endpoints;
using CyraVex.API.Services;
using CyraVex.Interfaces;
using CyraVex.Services.Local;

namespace CyraVex.Services;

/// <summary>
/// The program's one container; every class resolves its services from it.
/// </summary>
public static class DependencyService
{
    public static UnityContainer Container { get; } = new UnityContainer();

    /// <summary>
    /// The API base address the services were registered with.
    /// </summary>
    public static string ApiBaseAddress { get; private set; } = string.Empty;

    /// <summary>
    /// Registers the services that need no window, each as a single instance, with the API at the
    /// given base address. The start and the tests both call it.
    /// </summary>
    public static void RegisterServices(string apiBaseAddress)
    {
        ApiBaseAddress = apiBaseAddress;
        Container.RegisterInstance(new GlobalService());
        Container.RegisterInstance<ITokenStore>(new TokenStore());
        Container.RegisterInstance<ITokenProvider>(new TokenProvider());
        Container.RegisterInstance(new RegistryService());
        Container.RegisterInstance<ILogger>(new TraceLogger());
        Container.RegisterInstance(new AuthorizationApiProvider(apiBaseAddress));
        Container.RegisterInstance(new ApplicationApiProvider(apiBaseAddress));
        Container.RegisterInstance(new RefreshAuthorizationApiProvider(apiBaseAddress));
        Container.RegisterInstance(new UserApiProvider(apiBaseAddress));
        Container.RegisterInstance<IApiClient>(new ApiClient(apiBaseAddress));
    }
}
