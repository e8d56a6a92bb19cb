/*
 * Declares async network operations: a warmup call, event discovery and place queries returning
 * DiscoverEventDto sequences, and details for one EventDto keyed by clientId and eventId. It also
 * covers streams from a URL, refreshed favorites built from EventStorageDto items, search, and
 * string suggestions for a term.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using AldaVan.Onstage.Core.Dtos;

namespace AldaVan.Onstage.Core.Services.Network
{
    public interface INetworkManager
    {
        Task WarmupAsync();

        /// <summary>
        /// Every parameter is optional, so a bare call passes latitude 0, longitude 0, skip 0 and
        /// forceRefresh false.
        /// </summary>
        Task<IEnumerable<DiscoverEventDto>> DiscoverEventsAsync(
            double latitude = 0d,
            double longitude = 0d,
            int skip = 0,
            bool forceRefresh = false);

        Task<IEnumerable<DiscoverEventDto>> GetEventsFromPlaceAsync(string place, bool forceRefresh);

        Task<EventDto> GetEventDetailsAsync(
            string clientId,
            string eventId,
            bool forceRefresh = false);

        Task<Stream> FetchStream(string url);

        Task<IEnumerable<DiscoverEventDto>> FetchUpdatedFavoriteEvents(IEnumerable<EventStorageDto> events);

        Task<IEnumerable<DiscoverEventDto>> SearchEvents(string searchText);

        Task<IEnumerable<string>> FetchSuggestions(string term);
    }
}
