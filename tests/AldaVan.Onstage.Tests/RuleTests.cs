/*
 * Checks three rules directly against the app's own services, without starting the UI: which HTTP
 * failures the retry policy repeats, when the details cache reuses an entry or fetches again, and
 * that a favourite can be added and removed through storage. Each test builds its service fresh.
 * The cache and storage tests use a new GUID as the client id, so entries from other runs can't
 * match. The retry test feeds the policy a Refit ApiException built from a bare response with the
 * chosen status.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using AldaVan.Onstage.Core.Dtos;
using AldaVan.Onstage.Core.Services.Cache;
using AldaVan.Onstage.Core.Services.Network;
using AldaVan.Onstage.Core.Services.Storage;
using AldaVan.Onstage.Core.ViewModels.Details;
using Refit;
using Xunit;

namespace AldaVan.Onstage.Tests
{
    /// <summary>The rules the jobs rest on, through the app's own services.</summary>
    public class RuleTests
    {
        /// <summary>
        /// Builds an ApiException that carries only the given status code; the request is never
        /// sent and only fills the exception.
        /// </summary>
        static async Task<ApiException> ApiError(HttpStatusCode code) =>
            await ApiException.Create(new HttpRequestMessage(HttpMethod.Get, "http://127.0.0.1/"), HttpMethod.Get,
                new HttpResponseMessage(code), new RefitSettings());

        /// <summary>
        /// Four attempts means the first call plus three retries; a 404 is expected to fail at once
        /// after a single attempt.
        /// </summary>
        [Theory]
        [InlineData(HttpStatusCode.BadRequest, 4)]
        [InlineData(HttpStatusCode.Unauthorized, 4)]
        [InlineData(HttpStatusCode.InternalServerError, 4)]
        [InlineData(HttpStatusCode.NotFound, 1)]
        public async Task Retry_policy_retries_only_its_status_codes(HttpStatusCode code, int expectedAttempts)
        {
            // A zero sleep duration removes the wait between retries, so the test runs without
            // delay.
            var policy = new PolicyService().CreateRetryPolicy(sleepDurationProvider: _ => TimeSpan.Zero);
            var error = await ApiError(code);
            var attempts = 0;

            // Every attempt throws the same exception, so the policy finally rethrows it, and
            // attempts counts how many times the delegate ran.
            await Assert.ThrowsAsync<ApiException>(() => policy.ExecuteAsync(() =>
            {
                attempts++;
                throw error;
            }));

            Assert.Equal(expectedAttempts, attempts);
        }

        [Fact]
        public async Task Details_cache_serves_until_expiry_or_a_forced_refresh_then_fetches_again()
        {
            var cache = new DetailsCacheService();
            var client = Guid.NewGuid().ToString();
            var fetches = 0;
            // Each call bumps fetches, so an entry's title tells which fetch produced it.
            Task<EventDto> Fetch() => Task.FromResult(new EventDto { EventId = "e", Title = $"fetch {++fetches}" });

            var first = await cache.GetOrFetchAsync(client, "e", Fetch, defaultExpiryTime: DateTimeOffset.Now.AddMinutes(5));
            var cached = await cache.GetOrFetchAsync(client, "e", Fetch);
            // The entry for old is stored as fetch 2 with an expiry already past, so the next read
            // has to fetch again and returns fetch 3.
            await cache.GetOrFetchAsync(client, "old", Fetch, defaultExpiryTime: DateTimeOffset.Now.AddSeconds(-1));
            var expired = await cache.GetOrFetchAsync(client, "old", Fetch);
            var forced = await cache.GetOrFetchAsync(client, "e", Fetch, forceRefresh: true);
            var afterForced = await cache.GetOrFetchAsync(client, "e", Fetch);
            var all = await cache.GetOrFetchAllAsync(() => Task.FromResult<IEnumerable<EventDto>>(new[] { new EventDto { Title = "fetched" } }), forceRefresh: true);

            Assert.Equal("fetch 1", first.Title);
            Assert.Equal("fetch 1", cached.Title);
            Assert.Equal("fetch 3", expired.Title);
            // The forced refresh gives fetch 4, and the read after it is served from the cache, so
            // the count stays at 4.
            Assert.Equal(("fetch 4", "fetch 4", 4), (forced.Title, afterForced.Title, fetches));
            Assert.Equal("fetched", Assert.Single(all).Title);
        }

        [Fact]
        public async Task Favourites_round_trip_through_storage()
        {
            var storage = new StorageService();
            // The first constructor argument is left null here; only the client and event ids
            // matter for storage.
            var favourite = new FavoriteViewModel(null, storage) { ClientId = Guid.NewGuid().ToString(), EventId = "7" };

            Assert.False(await storage.IsSavedAsync(favourite));
            await storage.AddAsync(favourite);
            Assert.True(await storage.IsSavedAsync(favourite));
            await storage.RemoveAsync(favourite);
            Assert.False(await storage.IsSavedAsync(favourite));
        }
    }
}
