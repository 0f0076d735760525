/*
 * Access and refresh tokens. RefreshTokenAsync's result becomes the new access token, and callers
 * treat an empty result as failure.
 */
using System.Threading.Tasks;

namespace CyraVex.API.Interfaces
{
    public interface ITokenProvider
    {
        Task<string> GetTokenAsync();
        void SaveToken(string token);
        Task<string> GetRefreshTokenAsync();
        void SaveRefreshToken(string refreshToken);
        Task<string> RefreshTokenAsync();
    }
}
