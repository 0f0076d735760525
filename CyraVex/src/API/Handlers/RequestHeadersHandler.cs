/*
 * A DelegatingHandler placed in front of its own HttpClientHandler. The token provider and
 * GlobalService are resolved from the container on each access rather than held by the handler.
 */
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using CyraVex.API.Interfaces;
using CyraVex.Services;
using CyraVex.Services.Local;

namespace CyraVex.API.Handlers
{
    /// <summary>
    /// Adds the access token and the device fingerprint to every request. A 401 reply refreshes the
    /// token once and sends the request again.
    /// </summary>
    public class RequestHeadersHandler : DelegatingHandler
    {
        private ITokenProvider _tokenProvider => DependencyService.Container.Resolve<ITokenProvider>();
        private GlobalService _globalService => DependencyService.Container.Resolve<GlobalService>();

        public RequestHeadersHandler() : base(new HttpClientHandler())
        {
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // No fingerprint header goes out until one has been stored in GlobalService, as App
            // does at start.
            if (_globalService.FingerPrint != null)
            {
                request.Headers.TryAddWithoutValidation("fingerprint", _globalService.FingerPrint);
            }
            SetToken(request, await _tokenProvider.GetTokenAsync());

            var response = await base.SendAsync(request, cancellationToken);
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                // The first reply is disposed, then the same request is sent again with the
                // refreshed token; a second 401 is returned as it is.
                response.Dispose();
                SetToken(request, await _tokenProvider.RefreshTokenAsync());
                response = await base.SendAsync(request, cancellationToken);
            }
            return response;
        }

        private static void SetToken(HttpRequestMessage request, string token)
        {
            // An empty token removes the header instead of sending an empty Bearer value.
            request.Headers.Authorization = string.IsNullOrEmpty(token) ? null : new AuthenticationHeaderValue("Bearer", token);
        }
    }
}
