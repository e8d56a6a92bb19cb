/*
 * Caches event data in Akavache's LocalMachine blob cache, keyed by client and event ids, with a
 * 30-minute default expiry. Single items go through GetOrFetchObject, so a cache miss or expired
 * entry runs the fetch delegate and stores its result. Listing reads every cached object of type
 * T, regardless of key, and calls the fetch only when none are cached; list results are never
 * stored. Each method reports failures through AsyncErrorHandler and then rethrows them.
 */
using AldaVan.Onstage.Core.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using AldaVan.Onstage.Core.Dtos;
using Akavache;

namespace AldaVan.Onstage.Core.Services.Cache
{
    /// <summary>
    /// The cache rules shared by the details and discover caches.
    /// </summary>
    public class CacheService<T> : ICacheService<T>
    {
        private static readonly IBlobCache Cache = BlobCache.LocalMachine;
        /// <summary>
        /// Recomputed on each read, so an entry stored at 12:00 expires at 12:30.
        /// </summary>
        private static DateTimeOffset DefaultExpiryTime => DateTimeOffset.Now.AddMinutes(30);

        public async Task<IEnumerable<T>> GetOrFetchAllAsync(Func<Task<IEnumerable<T>>> fetchFunc, bool forceRefresh = false)
        {
            try
            {
                // When forceRefresh is set, the cache is skipped and the fetched events are returned.
                if (forceRefresh)
                    return await fetchFunc();

                // Returns every cached T, not only those under one client's keys.
                var cachedEvents = await Cache.GetAllObjects<T>();

                // A null result is treated as an empty cache, so it triggers the fetch below.
                var eventDtos = cachedEvents ?? Enumerable.Empty<T>();

                // The fetched list is returned without being inserted into the cache.
                if (!eventDtos.Any())
                    eventDtos = await fetchFunc();

                return eventDtos;
            }
            catch (Exception exception)
            {
                AsyncErrorHandler.HandleException(exception);
                // A bare throw keeps the original stack trace after the handler has seen the
                // exception.
                throw;
            }
        }

        public async Task<T> GetOrFetchAsync(
            string clientId,
            string eventId,
            Func<Task<T>> fetchFunc,
            bool forceRefresh = false,
            DateTimeOffset? defaultExpiryTime = null
        )
        {
            try
            {
                // A null fetchFunc is tolerated here and skips the forced call. The forced result
                // replaces the cached entry, so the read below returns it.
                if (forceRefresh && fetchFunc != null)
                    await Cache.InsertObject(GetKey(clientId, eventId), await fetchFunc(), defaultExpiryTime ?? DefaultExpiryTime);

                // On a miss or expired entry Akavache runs fetchFunc and stores its result under
                // the same key and expiry.
                var eventDto = await Cache.GetOrFetchObject(
                    GetKey(clientId, eventId),
                    fetchFunc,
                    defaultExpiryTime ?? DefaultExpiryTime
                );

                return eventDto;
            }
            catch (Exception exception)
            {
                AsyncErrorHandler.HandleException(exception);
                throw;
            }
        }

        public async Task RemoveAsync(string clientId, string eventId)
        {
            try
            {
                // Removes only the entry under this client and event key.
                await Cache.InvalidateObject<T>(GetKey(clientId, eventId));
            }
            catch (Exception exception)
            {
                AsyncErrorHandler.HandleException(exception);
                throw;
            }
        }

        public async Task RemoveAllAsync()
        {
            try
            {
                // Clears the whole LocalMachine cache, not just entries of type T.
                await Cache.InvalidateAll();
            }
            catch (Exception exception)
            {
                AsyncErrorHandler.HandleException(exception);
                throw;
            }
        }

        /// <summary>
        /// For example, clientId "c1" and eventId "e7" give the key "c1_e7".
        /// </summary>
        private static string GetKey(string clientId, string eventId) => $"{clientId}_{eventId}";
    }

    public class DetailsCacheService : CacheService<EventDto>
    {
    }
}
