/*
 * Maps each service interface to its implementation in the Xamarin.Forms DependencyService, so
 * code that resolves those interfaces through DependencyService.Get receives these types.
 * Initialize must run before any such lookup. The calls record only type mappings, and instances
 * are created when they are first requested.
 */
using AldaVan.Onstage.Core.Dtos;
using AldaVan.Onstage.Core.Services.CalendarEvent;
using AldaVan.Onstage.Core.Services.Cache;
using AldaVan.Onstage.Core.Services.Dialog;
using AldaVan.Onstage.Core.Services.DeviceLocation;
using AldaVan.Onstage.Core.Services.DevicePermission;
using AldaVan.Onstage.Core.Services.Navigation;
using AldaVan.Onstage.Core.Services.Network;
using AldaVan.Onstage.Core.Services.Storage;
using AldaVan.Onstage.Core.Services.Translation;
using AldaVan.Onstage.Core.Services.Wifi;
using AldaVan.Onstage.Core.Services.WebBrowser;
using Xamarin.Forms;

namespace AldaVan.Onstage.Core
{
    public static class ViewModelLocator
    {
        public static void Initialize()
        {
            DependencyService.Register<INavigationService, NavigationService>();
            DependencyService.Register<IDialogService, DialogService>();
            DependencyService.Register<ILocationProvider, DefaultLocationProvider>();
            DependencyService.Register<ILocationService, LocationService>();
            DependencyService.Register<ICalendarService, CalendarService>();
            DependencyService.Register<IPermissionService, PermissionService>();
            DependencyService.Register<ITranslationService, TranslationService>();
            DependencyService.Register<IPolicyService, PolicyService>();
            DependencyService.Register<INetworkManager, NetworkManager>();
            DependencyService.Register<IApiClient, ApiClient>();
            DependencyService.Register<IWebBrowserService, WebBrowserService>();
            // These two cache registrations differ only in the generic argument, so
            // ICacheService<DiscoverEventDto> and ICacheService<EventDto> are separate keys that
            // resolve to different classes.
            DependencyService.Register<ICacheService<DiscoverEventDto>, DiscoverCacheService>();
            DependencyService.Register<ICacheService<EventDto>, DetailsCacheService>();
            DependencyService.Register<IStorageService, StorageService>();

            // UseMockWifiService is the constant false, so this check picks WifiService. Changing
            // that setting to true swaps in MockWifiService without touching any callers.
            if (AppSettings.UseMockWifiService)
            {
                DependencyService.Register<IWifiService, MockWifiService>();
            }
            else
            {
                DependencyService.Register<IWifiService, WifiService>();
            }
        }
    }
}
