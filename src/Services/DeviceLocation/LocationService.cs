using System;
using System.Threading;
using System.Threading.Tasks;
using AldaVan.Onstage.Core.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;
using AldaVan.Onstage.Core.Services.DevicePermission;

namespace AldaVan.Onstage.Core.Services.DeviceLocation
{
    /// <summary>
    /// Finds the device location, but only after location-when-in-use permission has been granted.
    /// </summary>
    public class LocationService : ILocationService
    {
        public TimeSpan Timeout { get; set; } = new TimeSpan(0, 1, 0);

        private readonly ILocationProvider _locationProvider;
        private readonly IPermissionService _permissionService;

        public LocationService(
            ILocationProvider locationProvider,
            IPermissionService permissionService
        )
        {
            _locationProvider = locationProvider;
            _permissionService = permissionService;
        }

        /// <summary>
        /// Resolves both dependencies from the Xamarin.Forms DependencyService, so they must be
        /// registered before this constructor runs.
        /// </summary>
        public LocationService() : this(
            DependencyService.Resolve<ILocationProvider>(),
            DependencyService.Resolve<IPermissionService>()
        )
        {
        }

        public async Task<Location> GetCurrentOrLastLocationAsync(
            GeolocationAccuracy accuracy = GeolocationAccuracy.High,
            CancellationToken cancelToken = default
        )
        {
            try
            {
                var status = await _permissionService.CheckAndRequestPermissionAsync(new Permissions.LocationWhenInUse());

                // Any status other than Granted, such as Denied or Restricted, returns null
                // instead of throwing, so callers must handle null. A current fix at the asked
                // accuracy is tried first, within Timeout; the last known one is the fallback.
                if (status is PermissionStatus.Granted)
                    return await _locationProvider.GetLocationAsync(new GeolocationRequest(accuracy, Timeout), cancelToken)
                           ?? await _locationProvider.GetLastKnownLocationAsync();

                return null;
            }
            catch (Exception exception)
            {
                // The error goes to the shared handler and is then rethrown with its original
                // stack, so callers still see the failure.
                AsyncErrorHandler.HandleException(exception);
                throw;
            }
        }
    }
}
