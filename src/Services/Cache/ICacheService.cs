/*
 * Declares a generic cache contract. Lookups receive an async fetch delegate that produces the
 * values and a forceRefresh flag. Single items are keyed by clientId and eventId and take an
 * optional expiry. One entry or all entries can be removed.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AldaVan.Onstage.Core.Services.Cache
{
    public interface ICacheService<T>
    {
        Task<IEnumerable<T>> GetOrFetchAllAsync(Func<Task<IEnumerable<T>>> fetchFunc, bool forceRefresh = false);

        Task<T> GetOrFetchAsync(string clientId, string eventId, Func<Task<T>> fetchFunc, bool forceRefresh = false, DateTimeOffset? defaultExpiryTime = null);

        Task RemoveAsync(string clientId, string eventId);

        Task RemoveAllAsync();
    }
}
