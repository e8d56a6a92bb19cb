using System.Collections.Generic;
using System.Threading.Tasks;
using AldaVan.Onstage.Core.Dtos;
using Refit;

namespace AldaVan.Onstage.Core.Services.EventData
{
    /// <summary>
    /// Refit sends these headers on every request made through this interface.
    /// </summary>
    [Headers("Ocp-Apim-Subscription-Key: YOUR_SUBSCRIPTION_KEY", "Accept: application/json", "Canary: false")]
    public interface IEventService
    {
        [Get("/warmup")]
        Task WarmupAsync();

        /// <summary>
        /// Refit turns the query-params object's properties into the query string.
        /// </summary>
        [Get("/discover")]
        Task<IEnumerable<DiscoverEventDto>> DiscoverEventsAsync(DiscoverNearbyQueryParams queryParams);

        /// <summary>
        /// Refit fills {clientId} and {eventId} from the parameters of the same names, so renaming
        /// a parameter breaks the route.
        /// </summary>
        [Get("/events/{clientId}/{eventId}")]
        Task<EventDto> GetEventDetailsAsync(string clientId, string eventId);

        [Get("/events/{clientId}")]
        Task<IEnumerable<DiscoverEventDto>> GetClientEventsAsync(string clientId);

        [Get("/events")]
        Task<IEnumerable<DiscoverEventDto>> GetEventsFromPlaceAsync(EventsFromPlaceQueryParams queryParams);

        /// <summary>
        /// POST carries the stored favourites in the body; events for them come back.
        /// </summary>
        [Post("/favorites")]
        Task<IEnumerable<DiscoverEventDto>> GetFavoriteEventsAsync([Body] IEnumerable<EventStorageDto> events);

        [Get("/search")]
        Task<IEnumerable<DiscoverEventDto>> SearchEventsAsync(SearchQueryParams queryParams);

        [Get("/suggest")]
        Task<IEnumerable<string>> GetSuggestionsAsync(SuggestionQueryParams queryParams);
    }
}
