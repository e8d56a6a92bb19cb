/*
 * Exposes the static Geolocation calls of Xamarin.Essentials as instance methods behind
 * ILocationProvider. Each method returns the library's task as is, without awaiting, catching or
 * caching anything.
 */
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace AldaVan.Onstage.Core.Services.DeviceLocation
{
    public class DefaultLocationProvider : ILocationProvider
    {
        public Task<Location> GetLastKnownLocationAsync()
        {
            return Geolocation.GetLastKnownLocationAsync();
        }

        public Task<Location> GetLocationAsync()
        {
            return Geolocation.GetLocationAsync();
        }

        public Task<Location> GetLocationAsync(GeolocationRequest request)
        {
            return Geolocation.GetLocationAsync(request);
        }

        /// <summary>
        /// The token is handed to the library unchanged, so cancelling it ends the platform request
        /// itself.
        /// </summary>
        public Task<Location> GetLocationAsync(GeolocationRequest request, CancellationToken cancelToken)
        {
            return Geolocation.GetLocationAsync(request, cancelToken);
        }
    }
}
