/*
 * Declares async lookups returning a Xamarin.Essentials Location: a last-known variant, plus three
 * GetLocationAsync overloads that add a GeolocationRequest and then a CancellationToken.
 */
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace AldaVan.Onstage.Core.Services.DeviceLocation
{
    public interface ILocationProvider
    {
        Task<Location> GetLastKnownLocationAsync();

        Task<Location> GetLocationAsync();

        Task<Location> GetLocationAsync(GeolocationRequest request);

        Task<Location> GetLocationAsync(GeolocationRequest request, CancellationToken cancelToken);
    }
}
