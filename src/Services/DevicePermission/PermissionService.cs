/*
 * Checks platform permissions, asks the user for any not yet granted, and reduces the results to
 * one yes/no answer. CheckAndRequestPermissionsAsync runs the single-permission routine for every
 * permission concurrently, then passes the collected statuses to ArePermissionsGranted. Every
 * failure goes to AsyncErrorHandler and is then rethrown, so callers still see it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using static Xamarin.Essentials.Permissions;

namespace AldaVan.Onstage.Core.Services.DevicePermission
{
    public class PermissionService : IPermissionService
    {
        public async Task<bool> CheckAndRequestPermissionsAsync<T>(params T[] permissions) where T : BasePermission
        {
            try
            {
                // Task.WhenAll starts every check before awaiting any. If one throws, awaiting
                // WhenAll rethrows the first exception only after all tasks have finished. On the
                // way out, that exception has passed through the inner method's catch, this
                // lambda's catch and the outer catch.
                PermissionStatus[] permissionStatuses = await Task.WhenAll(permissions.Select(async permission =>
                {
                    try
                    {
                        return await CheckAndRequestPermissionAsync(permission);
                    }
                    catch (Exception ex)
                    {
                        AldaVan.Onstage.Core.Helpers.AsyncErrorHandler.HandleException(ex);

                        throw;
                    }
                }));

                // An empty permissions array yields an empty status array, and the result is then
                // true.
                var arePermissionsGranted = ArePermissionsGranted(permissionStatuses);

                return arePermissionsGranted;
            }
            catch (Exception ex)
            {
                AldaVan.Onstage.Core.Helpers.AsyncErrorHandler.HandleException(ex);

                throw;
            }
        }

        public async Task<PermissionStatus> CheckAndRequestPermissionAsync<T>(T permission) where T : BasePermission
        {
            try
            {
                var status = await permission.CheckStatusAsync().ConfigureAwait(false);

                // The prompt is shown only when the status is not Granted, so an already granted
                // permission returns without any UI.
                if (status != PermissionStatus.Granted)
                    status = await permission.RequestAsync().ConfigureAwait(false);

                // On iOS the status is read again and polled every 50 ms while it is Unknown. The
                // returned status is the last one checked, not the one from RequestAsync. The loop
                // ends only when a non-Unknown status is read.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    while ((status = await permission.CheckStatusAsync()) == PermissionStatus.Unknown)
                    {
                        await Task.Delay(50);
                    }
                }

                return status;
            }
            catch (Exception ex)
            {
                AldaVan.Onstage.Core.Helpers.AsyncErrorHandler.HandleException(ex);

                throw;
            }
        }

        /// <summary>
        /// Restricted counts as granted, as Granted does; any other status, such as Denied, makes
        /// the result false. Example: {Granted, Restricted} gives true, {Granted, Denied} gives
        /// false.
        /// </summary>
        private bool ArePermissionsGranted(IEnumerable<PermissionStatus> statuses)
        {
            return statuses.All(s => s == PermissionStatus.Granted || s == PermissionStatus.Restricted);
        }
    }
}
