/*
 * A cache service for DiscoverEventDto that adds nothing to CacheService.
 */
using AldaVan.Onstage.Core.Dtos;

namespace AldaVan.Onstage.Core.Services.Cache
{
    public class DiscoverCacheService : CacheService<DiscoverEventDto>
    {
    }
}
