/*
 * Wraps the authorization endpoints (login, confirmation, service login, sign-up and password
 * recovery) and stores the tokens that successful ones return. Each method sends its model through
 * the inherited CallApi. Five of the AuthModel-returning methods then pass the wrapped result to
 * HandleAuthResult, which saves the access and refresh tokens through the container's token
 * provider. SignUpAsync and the two recovery mail calls return their results without saving
 * anything.
 */
using System;
using System.Threading.Tasks;
using CyraVex.API.Interfaces;
using CyraVex.API.Interfaces.Endpoints;
using CyraVex.API.Providers.Base;
using CyraVex.API.Services;
using CyraVex.Models.Models.V2;
using CyraVex.Models.V2;
using CyraVex.Models.Wrappers;
using CyraVex.Services;

namespace CyraVex.API.Providers.Endpoints
{
    public class AuthorizationApiProvider : BaseApiProvider
    {
        private IAuthorizationAPI authorizationAPI { get; }
        
        /// <summary>
        /// Resolved from the shared dependency container each time it is read, not kept from
        /// construction.
        /// </summary>
        private ITokenProvider _tokenProvider => DependencyService.Container.Resolve<ITokenProvider>();

        public AuthorizationApiProvider(string apiBaseAddress = null)
        {
            // A null base address falls back to the fixed default.
            authorizationAPI = new ApiService<IAuthorizationAPI>(apiBaseAddress ?? "https://api.ralletec.net", false).GetInstance(true);
        }

        public async Task<DataResponseWrapper<AuthModel>> Authorize(LoginModel model)
        {
            var r = await CallApi(async () =>
            {
                return await authorizationAPI.Authorize(model);
            });

            return HandleAuthResult(r);
        }

        public async Task<DataResponseWrapper<AuthModel>> ConfirmAuthorize(LoginModel model)
        {
            var r = await CallApi(async () => 
            {
                return await authorizationAPI.ConfirmAuthorize(model);
            });

            return HandleAuthResult(r);
        }

        public async Task<DataResponseWrapper<AuthModel>> ServiceAuthorizeAsync(ServiceAuthRequestModel model)
        {
            var r = await CallApi(async () =>
            {
                return await authorizationAPI.ServiceAuthorize(model);
            });

            return HandleAuthResult(r);
        }

        public async Task<DataResponseWrapper<AuthModel>> SignUpAsync(RegisterModel model)
        {
            // Unlike ConfirmSignUpAsync, this result is not passed to HandleAuthResult, so no
            // tokens are stored here even when the response carries them.
            return await CallApi(async () =>
            {
                return await authorizationAPI.SignUp(model);
            });
        }

        public async Task<DataResponseWrapper<AuthModel>> ConfirmSignUpAsync(RegisterModel model)
        {
            var r = await CallApi(async () =>
            {
                return await authorizationAPI.ConfirmSignUp(model);
            });

            return HandleAuthResult(r);
        }

        private DataResponseWrapper<AuthModel> HandleAuthResult(DataResponseWrapper<AuthModel> model)
        {
            // Both checks must hold: the transport-level Success of the wrapper and the success
            // flag inside the returned AuthModel. The && keeps a failed call from reaching Data at
            // all.
            if (model.Success && model.Data.success)
            {
                // SaveToken and SaveRefreshToken are async void, so these writes are started but
                // not awaited before the model is returned.
                _tokenProvider.SaveToken(model.Data.token);
                _tokenProvider.SaveRefreshToken(model.Data.refreshToken);
            }
            return model;
        }

        public async Task<DataResponseWrapper<RecoveryPassResponceModel>> RecoveryPassMailRequestAsync(RecoveryPassRequestModel model)
        {
            return await CallApi(async () =>
            {
                return await authorizationAPI.RecoveryPassMailRequest(model);
            });
        }

        public async Task<DataResponseWrapper<RecoveryPassResponceModel>> RecoveryPassMailConfirmAsync(RecoveryPassRequestModel model)
        {
            return await CallApi(async () =>
            {
                return await authorizationAPI.RecoveryPassMailConfirm(model);
            });
        }

        public async Task<DataResponseWrapper<AuthModel>> RecoveryPassUpdatePassAsync(RecoveryPassRequestModel model)
        {
            var r = await CallApi(async () =>
            {
                return await authorizationAPI.RecoveryPassUpdatePass(model);
            });

            return HandleAuthResult(r);
        }
    }
}
