/*
 * Keeps the current access and refresh tokens for the API layer behind ITokenStore, with every
 * method finishing synchronously and returning an already completed task.
 */
using System.Threading.Tasks;
using CyraVex.API.Interfaces;
using CyraVex.Services;
using CyraVex.Services.Local;

namespace CyraVex.API.Services
{
    /// <summary>
    /// The access token lives only in memory, while the refresh token is also written to the
    /// registry under Software\CyraVex.
    /// </summary>
    public class TokenStore : ITokenStore
    {
        private readonly string registryKey = "Software\\CyraVex";
        /// <summary>
        /// Resolved from the container on each access rather than held in a field.
        /// </summary>
        private RegistryService registryService => DependencyService.Container.Resolve<RegistryService>();

        private string _token;
        private string _refreshToken;

        public Task<string> GetRefreshTokenAsync()
        {
            // Returns only the in-memory value, which is null until SaveRefreshTokenAsync has run
            // on this instance.
            return Task.FromResult(_refreshToken);
        }

        public Task<string> GetTokenAsync()
        {
            return Task.FromResult(_token);
        }

        public Task SaveRefreshTokenAsync(string refreshToken)
        {
            _refreshToken = refreshToken;

            registryService.SetValue(registryKey, "RefreshToken", _refreshToken);

            return Task.CompletedTask;
        }

        public Task SaveTokenAsync(string token)
        {
            _token = token;
            return Task.CompletedTask;
        }
    }
}
