using System.Threading.Tasks;
using CyraVex.Models.V2;
using Refit;

namespace CyraVex.API.Interfaces.Endpoints
{
    public interface IRefreshAuthorizationAPI
    {
        /// <summary>
        /// The refresh token travels as the Authorization header, "Bearer" included.
        /// </summary>
        [Post(ApiConstants.RefreshTokenUri)]
        Task<AuthModel> RefreshAuthorizationTokenAsync([Header("Authorization")] string authorization);

        [Get(ApiConstants.GetFingerprintUri)]
        Task<FingerprintModel> GetFingerprintAsync();
    }
}
