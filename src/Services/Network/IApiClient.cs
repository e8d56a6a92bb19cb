/*
 * Declares a single factory method that returns an IEventService instance.
 */
using AldaVan.Onstage.Core.Services.EventData;

namespace AldaVan.Onstage.Core.Services.Network
{
    public interface IApiClient
    {
        IEventService CreateClient();
    }
}
