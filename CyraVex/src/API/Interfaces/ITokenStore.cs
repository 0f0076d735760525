/*
 * Async token storage, which App seeds with the registry's refresh token at start.
 */
using System.Threading.Tasks;

namespace CyraVex.API.Interfaces
{
    public interface ITokenStore
    {
        Task<string> GetTokenAsync();
        Task SaveTokenAsync(string token);
        Task<string> GetRefreshTokenAsync();
        Task SaveRefreshTokenAsync(string refreshToken);
    }
}
