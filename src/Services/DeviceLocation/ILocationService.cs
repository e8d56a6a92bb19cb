/*
 * Declares one async location call whose accuracy defaults to GeolocationAccuracy.High and whose
 * cancellation token defaults to none.
 */
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace AldaVan.Onstage.Core.Services.DeviceLocation
{
    public interface ILocationService
    {
        Task<Location> GetCurrentOrLastLocationAsync(GeolocationAccuracy accuracy = GeolocationAccuracy.High, CancellationToken cancelToken = default);
    }
}
