/*
 * Refit interface that describes the event HTTP API: Refit generates the client from it, turning
 * each method into a request on the given route, flattening [Query] objects into the query string
 * and deserializing JSON responses into the return types.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using AldaVan.Onstage.Core.Dtos;
using Refit;

namespace AldaVan.Onstage.Core.Services.EventData
{
    /// <summary>
    /// These headers are added to every request made through this interface.
    /// </summary>
    [Headers("Ocp-Apim-Subscription-Key: YOUR_SUBSCRIPTION_KEY", "Accept: application/json", "Canary: false", "Connection: keep-alive")]
    public interface IEventService
    {
        [Get("/api/warmup")]
        Task WarmupAsync();

        [Get("/api/event/discover")]
        Task<IEnumerable<DiscoverEventDto>> DiscoverEventsAsync([Query] DiscoverNearbyQueryParams queryParams);

        [Get("/api/event/client/{clientId}/{eventId}")]
        Task<EventDto> GetEventDetailsAsync(string clientId, string eventId);

        [Get("/api/event/client/{clientId}")]
        Task<IEnumerable<DiscoverEventDto>> GetClientEventsAsync(string clientId);

        [Get("/api/event/location")]
        Task<IEnumerable<DiscoverEventDto>> GetEventsFromPlaceAsync([Query] EventsFromPlaceQueryParams queryParams);

        /// <summary>
        /// Sent as POST because the stored favourite events travel in the request body; the server
        /// answers with matching discover entries.
        /// </summary>
        [Post("/api/event/favourites")]
        Task<IEnumerable<DiscoverEventDto>> GetFavoriteEventsAsync([Body] IEnumerable<EventStorageDto> events);

        [Get("/api/event/search")]
        Task<IEnumerable<DiscoverEventDto>> SearchEventsAsync([Query] SearchQueryParams queryParams);

        [Get("/api/event/suggestions")]
        Task<IEnumerable<string>> GetSuggestionsAsync([Query] SuggestionQueryParams queryParams);
    }
}
