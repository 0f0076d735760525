/*
 * Builds typed Refit clients for interface T: the constructor stores a factory bound to one base
 * address, and each GetInstance call makes a new HttpClient around a fresh message handler and a
 * new Refit proxy from that client.
 */
using Refit;
using System;
using System.Net.Http;
using System.Text.Json;
using CyraVex.API.Handlers;
using CyraVex.API.Interfaces;

namespace CyraVex.API.Services
{
    public class ApiService<T> : IApiService<T>
    {

        private Func<HttpMessageHandler, T> createClient;

        public ApiService(string apiBaseAddress, bool isUseProxy = false)
        {
            if (isUseProxy == false)
                createClient = (HttpMessageHandler messageHandler) => RestService.For<T>(new HttpClient(messageHandler) { BaseAddress = new Uri(apiBaseAddress) }, new RefitSettings());
        }

        public T GetInstance(bool isUseRequestHeaderHandler = true)
        {
            return createClient(isUseRequestHeaderHandler == false ? new HttpClientHandler() : new RequestHeadersHandler());
        }

    }
}
