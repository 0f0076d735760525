using Newtonsoft.Json;
using Refit;
using System;
using System.Net;
using System.Threading.Tasks;
using CyraVex.Models.V2;
using CyraVex.Models.Wrappers;

namespace CyraVex.API.Providers.Base
{
    /// <summary>
    /// Runs a call and turns its result or failure into a DataResponseWrapper, mapping failures as
    /// RefreshAuthorizationApiProvider.RefreshCurrentTokenAsync does.
    /// </summary>
    public abstract class BaseApiProvider
    {
        protected async Task<DataResponseWrapper<T>> CallApi<T>(Func<Task<T>> call) where T : class
        {
            try
            {
                return DataResponseWrapper<T>.Ok(await call(), HttpStatusCode.OK);
            }
            catch (ApiException ex) when ((int)ex.StatusCode >= 400 && (int)ex.StatusCode <= 499)
            {
                // An empty or non-JSON body has no ErrorModel: the status's own message stands in.
                ErrorModel? model = null;
                try { model = JsonConvert.DeserializeObject<ErrorModel>(ex.Content ?? string.Empty); } catch (JsonException) { }
                return DataResponseWrapper<T>.Error(model?.error ?? ex.Message, model?.errorCode ?? 0, ex.StatusCode);
            }
            catch (ApiException ex)
            {
                return DataResponseWrapper<T>.Error(ex.Content, 0, null);
            }
            catch (Exception ex)
            {
                return DataResponseWrapper<T>.Error(ex.Message, 0, null);
            }
        }
    }
}
