/*
 * Wraps the IUserAPI calls in CallApi, so they return a DataResponseWrapper instead of throwing.
 * Fetching the user also rebuilds the session's AuthModel in GlobalService from the token
 * provider's stored tokens, so the account reflects what the server just returned.
 */
using System.Threading.Tasks;
using CyraVex.API.Interfaces;
using CyraVex.API.Interfaces.Endpoints;
using CyraVex.API.Providers.Base;
using CyraVex.API.Services;
using CyraVex.Models.V2;
using CyraVex.Models.Wrappers;
using CyraVex.Services;
using CyraVex.Services.Local;

namespace CyraVex.API.Providers.Endpoints
{
    /// <summary>
    /// The signed-in user's own calls: fetching the account and deleting it.
    /// </summary>
    public class UserApiProvider : BaseApiProvider
    {
        private IUserAPI _userAPI { get; }
        /// <summary>
        /// Resolved from the container on each access, not captured at construction.
        /// </summary>
        private GlobalService _globalService => DependencyService.Container.Resolve<GlobalService>();
        private ITokenProvider _tokenProvider => DependencyService.Container.Resolve<ITokenProvider>();

        public UserApiProvider(string apiBaseAddress = null)
        {
            _userAPI = new ApiService<IUserAPI>(apiBaseAddress ?? ApiConstants.BaseUri, false).GetInstance(true);
        }

        /// <summary>
        /// A fetched user becomes the session's account, so the registered updater receives it.
        /// </summary>
        public async Task<DataResponseWrapper<UserModel>> GetUserAsync()
        {
            // A failed fetch leaves the current AuthModel untouched and returns the error as it
            // is.
            var result = await CallApi(_userAPI.GetUserAsync);
            if (result.Success)
            {
                // The reply carries only the user, so the tokens are read back from the provider
                // to complete the model; twoFactorAuth stays false.
                _globalService.CurrentAuthModel = new AuthModel
                {
                    success = true,
                    token = await _tokenProvider.GetTokenAsync(),
                    refreshToken = await _tokenProvider.GetRefreshTokenAsync(),
                    userModel = result.Data
                };
            }
            return result;
        }

        public async Task<DataResponseWrapper<DeleteAccountResponseModel>> DeleteAccountAsync()
        {
            return await CallApi(_userAPI.DeleteAccountAsync);
        }
    }
}
