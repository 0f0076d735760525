/*
 * The invite-check contract that ApiClient implements and the container registers.
 */
using System.Threading.Tasks;
using CyraVex.Models;
using CyraVex.Models.Wrappers;

namespace CyraVex.Api.Client
{
    public interface IApiClient
    {
        Task<DataResponseWrapper<InviteModelRes>> CheckInvite(InviteModelReq model);
    }
}
