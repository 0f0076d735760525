using System.Net;

namespace CyraVex.Models.Wrappers
{
    /// <summary>
    /// Outcome of one API call; DataResponseWrapper's factories set every member.
    /// </summary>
    public class BaseResponseWrapper
    {
        public bool Success { get; protected set; }
        public string? ErrorMessage { get; protected set; }
        public int ErrorCode { get; protected set; }
        public HttpStatusCode? StatusCode { get; protected set; }
    }
}
