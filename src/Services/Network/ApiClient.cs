/*
 * Builds a Refit client for IEventService; each call creates a new HttpClient rooted at the
 * configured API endpoint, with an HttpTracerHandler set to HttpMessageParts.None as its handler.
 */
using AldaVan.Onstage.Core.Services.EventData;
using HttpTracer;
using Refit;
using System;
using System.Net.Http;

namespace AldaVan.Onstage.Core.Services.Network
{
    public class ApiClient : IApiClient
    {
        public IEventService CreateClient() => RestService.For<IEventService>(
            new HttpClient(new HttpTracerHandler(HttpMessageParts.None)) { BaseAddress = new Uri(AppSettings.ApiEndpoint) });
    }
}
