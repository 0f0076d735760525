/*
 * Exposes the application's server-list, connect, disconnect, traffic-statistics and version-check
 * calls as tasks that return DataResponseWrapper results. Each public method forwards to a REST
 * client built once in the constructor and passes the call through the inherited CallApi, which
 * turns it into a wrapped response.
 */
using System;
using System.Threading.Tasks;
using CyraVex.API.Interfaces.Endpoints;
using CyraVex.API.Providers.Base;
using CyraVex.API.Services;
using CyraVex.Models.V2;
using CyraVex.Models.Wrappers;
using CyraVex.Services;

namespace CyraVex.API.Providers.Endpoints
{
    public class ApplicationApiProvider : BaseApiProvider
    {
        private IApplicationAPI _appAPI { get; }

        public ApplicationApiProvider(string apiBaseAddress = null)
        {
            // The client is created once per provider; a null argument falls back to the fixed
            // default base address.
            _appAPI = new ApiService<IApplicationAPI>(apiBaseAddress ?? "https://api.ralletec.net", false).GetInstance(true);
        }

        public async Task<DataResponseWrapper<ServerListModel>> GetServerListAsync()
        {
            // Parameterless endpoints pass the client method group straight to CallApi; those
            // taking a model wrap the call in a lambda that captures the model.
            return await CallApi(_appAPI.GetServerListAsync);
        }

        public async Task<DataResponseWrapper<ConnectServerResponseModel>> ConnectToServerAsync(ConnectServerRequestModel model)
        {
            return await CallApi(async () => 
            { 
                return await _appAPI.ConnectToServerAsync(model);
            });
        }

        public async Task<DataResponseWrapper<DisconnectServerResponseModel>> DisconnectFromServerAsync(DisconnectServerRequestModel model)
        {
            return await CallApi(async () =>
            {
                return await _appAPI.DisconnectFromServerAsync(model);
            });
        }

        public async Task<DataResponseWrapper<TrafficResponseModel>> SendTrafficStatisticsAsync(TrafficRequestModel model)
        {
            return await CallApi(async () =>
            {
                return await _appAPI.SendTrafficStatisticsAsync(model);
            });
        }

        public async Task<DataResponseWrapper<VersionModel>> CheckVersionAsync()
        {
            return await CallApi(_appAPI.CheckVersionAsync);
        }
    }
}
