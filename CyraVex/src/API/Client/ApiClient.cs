/*
 * Sends an invite code to the server through a Refit IUserAPI client and passes the reply through
 * CallApi, so a failed call comes back as an unsuccessful DataResponseWrapper instead of an
 * exception.
 */
using System.Threading.Tasks;
using CyraVex.API;
using CyraVex.API.Interfaces.Endpoints;
using CyraVex.API.Providers.Base;
using CyraVex.API.Services;
using CyraVex.Models;
using CyraVex.Models.Wrappers;

namespace CyraVex.Api.Client
{
    /// <summary>
    /// Checks invite codes with the server.
    /// </summary>
    public class ApiClient : BaseApiProvider, IApiClient
    {
        private IUserAPI _userAPI { get; }

        public ApiClient(string apiBaseAddress = null)
        {
            // A null address falls back to ApiConstants.BaseUri.
            _userAPI = new ApiService<IUserAPI>(apiBaseAddress ?? ApiConstants.BaseUri, false).GetInstance(true);
        }

        public async Task<DataResponseWrapper<InviteModelRes>> CheckInvite(InviteModelReq model)
        {
            return await CallApi(async () =>
            {
                return await _userAPI.CheckInvite(model);
            });
        }
    }
}
