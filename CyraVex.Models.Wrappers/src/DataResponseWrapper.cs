/*
 * Static factories build typed responses: Ok stores a payload and status code (default 200), and
 * Error stores a failure message, an error code and an optional status.
 */
using System;
using System.Net;

namespace CyraVex.Models.Wrappers
{
    public class DataResponseWrapper<T> : BaseResponseWrapper where T : class
    {
        public T Data { get; private set; }

        /// <summary>
        /// Every instance starts as successful, and Error then sets Success to false.
        /// </summary>
        protected DataResponseWrapper()
        {
            Success = true;
        }

        public static DataResponseWrapper<T> Ok(T data, HttpStatusCode statusCode = HttpStatusCode.OK)
        {
            return new DataResponseWrapper<T>() { Data = data, StatusCode = statusCode };
        }

        public static DataResponseWrapper<T> Ok(string data, HttpStatusCode statusCode = HttpStatusCode.OK)
        {
            // When T is string, ChangeType returns the text unchanged; for other types it throws
            // InvalidCastException unless the string can be converted.
            return new DataResponseWrapper<T>() { Data = (T)Convert.ChangeType(data, typeof(T)), StatusCode = statusCode };
        }

        /// <summary>
        /// Data stays null, and errorCode defaults to 0.
        /// </summary>
        public static DataResponseWrapper<T> Error(string serverErrorMessage, int errorCode = default, HttpStatusCode? statusCode = default)
        {
            return new DataResponseWrapper<T>() { Success = false, ErrorMessage = serverErrorMessage, StatusCode = statusCode, ErrorCode = errorCode };
        }
    }
}
