/*
 * Hands out an instance of T; its one flag defaults to true.
 */
namespace CyraVex.API.Interfaces
{
    public interface IApiService<T>
    {
        T GetInstance(bool isUseRequestHeaderHandler = true);
    }
}
