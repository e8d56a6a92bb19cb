/*
 * Gives the app one access point for its event back-end calls: nearby discovery, events for a
 * place, event details, search, suggestions, favourites refresh and raw downloads. Each fetch
 * follows the same path. It first checks that the device reports internet access, then runs the
 * API call inside the shared Polly retry policy. Any failure is passed to AsyncErrorHandler and
 * rethrown to the caller. Place results and event details are read through their caches, which
 * call the private fetch methods only when they need fresh data.
 */
using AldaVan.Onstage.Core.Dtos;
using System.Collections.Generic;
using System.Threading.Tasks;
using AldaVan.Onstage.Core.Services.Cache;
using AldaVan.Onstage.Core.Exceptions;
using Xamarin.Essentials;
using Polly.Retry;
using Xamarin.Forms;
using AldaVan.Onstage.Core.Services.EventData;
using System;
using System.IO;
using System.Net;
using AldaVan.Onstage.Core.Helpers;

namespace AldaVan.Onstage.Core.Services.Network
{
    public class NetworkManager : INetworkManager
    {
        private static INetworkManager _networkManager;
        /// <summary>
        /// The first access builds the instance with the parameterless constructor, which resolves
        /// all four dependencies from the Xamarin.Forms DependencyService, so they must be
        /// registered before this property is read.
        /// </summary>
        public static INetworkManager Instance => _networkManager ?? (_networkManager = new NetworkManager());

        public NetworkManager(IPolicyService policyService, IApiClient apiClient, 
            ICacheService<DiscoverEventDto> discoverCache, ICacheService<EventDto> detailsCache)
        {
            // A null policy service or API client leaves the matching field null, and every method
            // that uses that field then fails when it calls it.
            _retryPolicy = policyService?.CreateRetryPolicy();
            _client = apiClient?.CreateClient();
            _discoverCache = discoverCache;
            _detailsCache = detailsCache;
        }

        /// <summary>
        /// Feeds DependencyService-resolved services into the public constructor so that Instance
        /// needs no arguments.
        /// </summary>
        private NetworkManager() : this(
            DependencyService.Resolve<IPolicyService>(),
            DependencyService.Resolve<IApiClient>(),
            DependencyService.Resolve<ICacheService<DiscoverEventDto>>(),
            DependencyService.Resolve<ICacheService<EventDto>>())
        { }

        private readonly AsyncRetryPolicy _retryPolicy;
        private readonly IEventService _client;
        private readonly ICacheService<DiscoverEventDto> _discoverCache;
        private readonly ICacheService<EventDto> _detailsCache;

        /// <summary>
        /// Makes a dummy call to wake-up the server.
        /// </summary>
        public async Task WarmupAsync()
        {
            try
            {
                await _client.WarmupAsync();
            }
            catch (System.Exception exc)
            {
                // Reports the failure and then rethrows it unchanged, so callers still see the
                // original exception and its stack.
                AsyncErrorHandler.HandleException(exc);
                throw;
            }
        }


        public async Task<IEnumerable<DiscoverEventDto>> DiscoverEventsAsync(double latitude, double longitude,
            int skip = 0, bool forceRefresh = false)
        {
            try
            {
                // Latitude and longitude are narrowed from double to float, which keeps only about
                // seven significant digits.
                var queryParams = new DiscoverNearbyQueryParams { Latitude = (float)latitude, Longitude = (float)longitude, Skip = skip };
                return await FetchDiscoverEventsAsync(queryParams);
            }
            catch (System.Exception exc)
            {
                AsyncErrorHandler.HandleException(exc);
                throw;
            }
        }

        public Task<IEnumerable<DiscoverEventDto>> GetEventsFromPlaceAsync(string place, bool forceRefresh)
        {
            // There is no try/catch at this level, because failures from the network call are
            // already reported inside FetchEventsFromPlaceAsync. Errors raised by the cache itself
            // reach the caller without being reported.
            return _discoverCache.GetOrFetchAllAsync(
                async () => { return await FetchEventsFromPlaceAsync(place); },
                forceRefresh);
        }

        public async Task<EventDto> GetEventDetailsAsync(string clientId, string eventId, bool forceRefresh = false)
        {
            try
            {
                // The expiry is taken from the clock when the call is made, five minutes ahead. A
                // fetch failure is reported once in FetchEventDetailsAsync and again by the catch
                // below, since both rethrow.
                return await _detailsCache.GetOrFetchAsync(
                    clientId: clientId,
                    eventId: eventId,
                    fetchFunc: () => FetchEventDetailsAsync(clientId, eventId),
                    forceRefresh: forceRefresh,
                    defaultExpiryTime: DateTimeOffset.Now.AddMinutes(5));
            }
            catch (Exception exc)
            {
                AsyncErrorHandler.HandleException(exc);
                throw;
            }
        }

        public async Task<IEnumerable<DiscoverEventDto>> SearchEvents(string searchText)
        {
            try
            {
                // The connectivity check sits inside the try, so an offline device also goes
                // through AsyncErrorHandler before the AppException reaches the caller.
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                    throw new AppException(ExceptionCode.UNABLE_TO_ACCESS_NETWORK);

                // Only the API call is retried. Connectivity is checked once before the first
                // attempt and not again between retries.
                return await _retryPolicy.ExecuteAsync(async () =>
                    await _client.SearchEventsAsync(new SearchQueryParams{ SearchText = searchText }));
            }
            catch (System.Exception exc)
            {
                AsyncErrorHandler.HandleException(exc);
                throw;
            }
        }

        public async Task<Stream> FetchStream(string url)
        {
            try
            {
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                    throw new AppException(ExceptionCode.UNABLE_TO_ACCESS_NETWORK);

                // Each retry starts a whole new download with a new WebClient.
                return await _retryPolicy.ExecuteAsync(async () =>
                {
                    // The full response body is downloaded into a byte array and wrapped in a
                    // MemoryStream, so the entire resource is held in memory.
                    // ConfigureAwait(false) lets the continuation run off the caller's
                    // synchronization context.
                    return new MemoryStream(await new WebClient().DownloadDataTaskAsync(url).ConfigureAwait(false));
                });
            }
            catch (System.Exception exc)
            {
                AsyncErrorHandler.HandleException(exc);
                throw;
            }
        }

        /// <summary>
        /// Serves as the fetch function for the details cache and is not called directly by the
        /// public methods.
        /// </summary>
        private async Task<EventDto> FetchEventDetailsAsync(string clientId, string eventId)
        {
            try
            {
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                    throw new AppException(ExceptionCode.UNABLE_TO_ACCESS_NETWORK);

                return await _retryPolicy.ExecuteAsync(async () =>
                    await _client.GetEventDetailsAsync(clientId, eventId));
            }
            catch (System.Exception exc)
            {
                AsyncErrorHandler.HandleException(exc);
                throw;
            }
        }

        /// <summary>
        /// Used by DiscoverEventsAsync. The query object is built once and reused unchanged on
        /// every retry attempt.
        /// </summary>
        private async Task<IEnumerable<DiscoverEventDto>> FetchDiscoverEventsAsync(DiscoverNearbyQueryParams queryParams)
        {
            try
            {
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                    throw new AppException(ExceptionCode.UNABLE_TO_ACCESS_NETWORK);

                return await _retryPolicy.ExecuteAsync(async () =>
                {
                    return await _client.DiscoverEventsAsync(queryParams);
                });
            }
            catch (System.Exception exc)
            {
                AsyncErrorHandler.HandleException(exc);
                throw;
            }
        }

        /// <summary>
        /// Serves as the fetch function for the place cache in GetEventsFromPlaceAsync.
        /// </summary>
        private async Task<IEnumerable<DiscoverEventDto>> FetchEventsFromPlaceAsync(string place)
        {
            try
            {
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                    throw new AppException(ExceptionCode.UNABLE_TO_ACCESS_NETWORK);

                var queryParams = new EventsFromPlaceQueryParams { Place = place };
                return await _retryPolicy.ExecuteAsync(async () =>
                {
                    return await _client.GetEventsFromPlaceAsync(queryParams);
                });
            }
            catch (System.Exception exc)
            {
                AsyncErrorHandler.HandleException(exc);
                throw;
            }
        }

        /// <summary>
        /// Sends the stored favourite events to the back end in one call and returns the server's
        /// current versions as discovery items.
        /// </summary>
        public async Task<IEnumerable<DiscoverEventDto>> FetchUpdatedFavoriteEvents(IEnumerable<EventStorageDto> events)
        {
            try
            {
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                    throw new AppException(ExceptionCode.UNABLE_TO_ACCESS_NETWORK);

                return await _retryPolicy.ExecuteAsync(async () =>
                {
                    // The same events sequence is passed again on each retry, so it is enumerated
                    // by the client every time an attempt is made.
                    return await _client.GetFavoriteEventsAsync(events);
                });
            }
            catch (System.Exception exc)
            {
                AsyncErrorHandler.HandleException(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns plain suggestion strings for a partial search term, fetched live with no cache
        /// in between.
        /// </summary>
        public async Task<IEnumerable<string>> FetchSuggestions(string term)
        {
            try
            {
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                    throw new AppException(ExceptionCode.UNABLE_TO_ACCESS_NETWORK);

                var queryParams = new SuggestionQueryParams { Term = term };
                return await _retryPolicy.ExecuteAsync(async () =>
                {
                    return await _client.GetSuggestionsAsync(queryParams);
                });
            }
            catch (System.Exception exc)
            {
                AsyncErrorHandler.HandleException(exc);
                throw;
            }
        }
    }
}
