/*
 * Calls the token-refresh endpoint and turns its outcomes into a DataResponseWrapper instead of
 * throwing; it also fetches a fingerprint model. Unlike the other providers, it builds its client
 * with GetInstance(false).
 */
using Newtonsoft.Json;
using Refit;
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using CyraVex.API.Interfaces.Endpoints;
using CyraVex.API.Services;
using CyraVex.Models.V2;
using CyraVex.Models.Wrappers;

namespace CyraVex.API.Providers.Endpoints
{
    internal class RefreshAuthorizationApiProvider
    {
        private IRefreshAuthorizationAPI _refreshAuthorizationAPI { get; }

        public RefreshAuthorizationApiProvider(string apiBaseAddress = null)
        {
            _refreshAuthorizationAPI = new ApiService<IRefreshAuthorizationAPI>(apiBaseAddress ?? "https://api.ralletec.net", false).GetInstance(false);
        }

        public async Task<DataResponseWrapper<AuthModel>> RefreshCurrentTokenAsync(string refreshToken)
        {
            try
            {
                // The refresh token is sent as a Bearer authorization value.
                var data = await _refreshAuthorizationAPI.RefreshAuthorizationTokenAsync($"Bearer {refreshToken}");
                return DataResponseWrapper<AuthModel>.Ok(data, HttpStatusCode.OK);
            }
            catch (ApiException ex) when ((int)ex.StatusCode >= 400 && (int)ex.StatusCode <= 499)
            {
                // An empty or non-JSON body has no ErrorModel: the status's own message stands in.
                ErrorModel? model = null;
                try { model = JsonConvert.DeserializeObject<ErrorModel>(ex.Content ?? string.Empty); } catch (JsonException) { }
                // Example: a 401 whose body parses to an ErrorModel gives that model's error text
                // and code. An unparsable body gives ex.Message, code 0 and status 401.
                return DataResponseWrapper<AuthModel>.Error(model?.error ?? ex.Message, model?.errorCode ?? 0, ex.StatusCode);
            }
            catch (ApiException ex)
            {
                // Statuses outside 400 to 499 return the raw body as the message, with no code and
                // no status.
                return DataResponseWrapper<AuthModel>.Error(ex.Content, 0, null);
            }
            catch (Exception ex)
            {
                return DataResponseWrapper<AuthModel>.Error(ex.Message, 0, null);
            }
        }

        public async Task<FingerprintModel> GetFingerprintAsync()
        {
            // There is no catch here, so failures propagate to the caller.
            return await _refreshAuthorizationAPI.GetFingerprintAsync();
        }
    }
}
