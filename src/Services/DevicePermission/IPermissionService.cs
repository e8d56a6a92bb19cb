/*
 * Declares generic permission calls constrained to Xamarin.Essentials BasePermission. One takes a
 * params array and returns a bool; the other takes one permission and returns its
 * PermissionStatus.
 */
using System.Threading.Tasks;
using Xamarin.Essentials;
using static Xamarin.Essentials.Permissions;

namespace AldaVan.Onstage.Core.Services.DevicePermission
{
    public interface IPermissionService
    {
        Task<bool> CheckAndRequestPermissionsAsync<T>(params T[] permissions)
            where T : BasePermission;

        Task<PermissionStatus> CheckAndRequestPermissionAsync<T>(T permission)
            where T : BasePermission;
    }
}
