/*
 * Refit declarations of the main screen's calls: the server list, connect, disconnect, traffic
 * reports and the latest version. Each becomes an HTTP request on its ApiConstants path, and the
 * reply is deserialised into the returned model.
 */
using System.Threading.Tasks;
using CyraVex.Models.V2;
using Refit;

namespace CyraVex.API.Interfaces.Endpoints
{
    public interface IApplicationAPI
    {
        [Get(ApiConstants.ServersListUri)]
        Task<ServerListModel> GetServerListAsync();

        [Post(ApiConstants.ConnectUri)]
        Task<ConnectServerResponseModel> ConnectToServerAsync([Body] ConnectServerRequestModel model);

        [Post(ApiConstants.DisconnectUri)]
        Task<DisconnectServerResponseModel> DisconnectFromServerAsync([Body] DisconnectServerRequestModel model);

        [Post(ApiConstants.SendTrafficUri)]
        Task<TrafficResponseModel> SendTrafficStatisticsAsync([Body] TrafficRequestModel model);

        [Get(ApiConstants.CheckVersionUri)]
        Task<VersionModel> CheckVersionAsync();
    }
}
