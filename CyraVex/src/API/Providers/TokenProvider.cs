/*
 * Keeps the access and refresh tokens in the container's token store and renews them through the
 * refresh endpoint. Both dependencies are resolved from the container on every access.
 */
using System.Threading.Tasks;
using CyraVex.API.Interfaces;
using CyraVex.API.Providers.Endpoints;
using CyraVex.API.Services;
using CyraVex.Services;

namespace CyraVex.API.Providers
{
    public class TokenProvider : ITokenProvider
    {
        private ITokenStore _tokenStore => DependencyService.Container.Resolve<ITokenStore>();
        private RefreshAuthorizationApiProvider _refreshAuthorizationApiProvider => DependencyService.Container.Resolve<RefreshAuthorizationApiProvider>();

        public async Task<string> GetTokenAsync()
        {
            return await _tokenStore.GetTokenAsync();
        }

        /// <summary>
        /// Because this is async void, callers get control back before the store write completes
        /// and cannot await it.
        /// </summary>
        public async void SaveToken(string token)
        {
            await _tokenStore.SaveTokenAsync(token);
        }

        public async Task<string> GetRefreshTokenAsync()
        {
            return await _tokenStore.GetRefreshTokenAsync();
        }

        public async void SaveRefreshToken(string refreshToken)
        {
            await _tokenStore.SaveRefreshTokenAsync(refreshToken);
        }

        public async Task<string> RefreshTokenAsync()
        {
            string refreshToken = await _tokenStore.GetRefreshTokenAsync();

            var result = await _refreshAuthorizationApiProvider.RefreshCurrentTokenAsync(refreshToken);

            if (result.Success)
            {
                // Tokens are replaced only when both the wrapper and the returned model report
                // success.
                if (result.Data?.success == true)
                {
                    await _tokenStore.SaveTokenAsync(result.Data.token);
                    await _tokenStore.SaveRefreshTokenAsync(result.Data.refreshToken);
                }
            }

            // Returns whatever token is stored either way, so after a failed refresh the caller
            // gets the previously stored token back.
            return await GetTokenAsync();
        }
    }
}
