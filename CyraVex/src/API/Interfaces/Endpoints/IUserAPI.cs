/*
 * Refit declarations of the account calls: fetching the user, deleting the account and checking an
 * invite code.
 */
using System.Threading.Tasks;
using CyraVex.Models;
using CyraVex.Models.V2;
using Refit;

namespace CyraVex.API.Interfaces.Endpoints
{
    public interface IUserAPI
    {
        [Get(ApiConstants.GetUserUri)]
        Task<UserModel> GetUserAsync();

        [Post(ApiConstants.DeleteAccountUri)]
        Task<DeleteAccountResponseModel> DeleteAccountAsync();

        [Post(ApiConstants.CheckInviteUri)]
        Task<InviteModelRes> CheckInvite([Body] InviteModelReq model);
    }
}
