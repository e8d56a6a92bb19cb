/*
 * Sets up the application's lifetime hooks around a tabbed navigation shell. The constructor
 * registers the Syncfusion license, loads the XAML and initializes the view model locator. OnStart
 * starts App Center analytics and crash reporting, opens the Akavache cache, sets the translation
 * culture, clears two stored keys in the background, and then builds navigation on the main
 * thread. OnSleep clears the same keys and shuts the cache down, and OnResume turns off live
 * streaming on the visible Discover or event details page.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using AldaVan.Onstage.Core.Helpers;
using AldaVan.Onstage.Core.Services.Storage;
using AldaVan.Onstage.Core.Services.Translation;
using AldaVan.Onstage.Core.ViewModels;
using AldaVan.Onstage.Core.ViewModels.Details;
using AldaVan.Onstage.Core.ViewModels.MainPages;
using AldaVan.Onstage.Core.ViewModels.Settings;
using AldaVan.Onstage.Core.Views;
using AldaVan.Onstage.Core.Views.Settings;
using AldaVan.Onstage.Core.Views.Styles;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Syncfusion.Licensing;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace AldaVan.Onstage.Core
{
    public partial class App
    {
        /// <summary>
        /// Maps each view model type to the page type that shows it and is handed to the navigation
        /// service; several view models share GenericDetailPage or GenericSettingsPage.
        /// </summary>
        public static readonly Dictionary<Type, Type> RoutingTable = new Dictionary<Type, Type>
        {
            { typeof(DiscoverViewModel), typeof(DiscoverPage) },
            { typeof(FavoritesViewModel), typeof(FavoritesPage) },
            { typeof(SettingsListViewModel), typeof(SettingsListPage) },
            { typeof(EventDetailsViewModel), typeof(EventDetailsPage) },
            { typeof(ArtistDetailViewModel), typeof(GenericDetailPage) },
            { typeof(ComposerDetailViewModel), typeof(GenericDetailPage) },
            { typeof(WorkDetailViewModel), typeof(GenericDetailPage) },
            { typeof(EventsAtPlaceViewModel), typeof(EventsAtPlacePage) },
            { typeof(BaseSettingViewModel), typeof(GenericSettingsPage) },
            { typeof(AboutOnstageViewModel), typeof(GenericSettingsPage) },
            { typeof(TermsOfServiceViewModel), typeof(GenericSettingsPage) },
            { typeof(FaqViewModel), typeof(GenericSettingsPage) },
            { typeof(ThirdPartyLicensesViewModel), typeof(GenericSettingsPage) },
            { typeof(PdfViewerViewModel), typeof(PdfViewerPage) },
            { typeof(LiveStreamViewModel), typeof(LiveStreamPage) }
        };

        /// <summary>
        /// Root view models that get their own tab, each with a title and an icon; the icon strings
        /// become FileImageSource through its implicit conversion from string.
        /// </summary>
        public static readonly IDictionary<Type, (string name, FileImageSource icon)> Tabs = new Dictionary<Type, (string name, FileImageSource icon)>
        {
            { typeof(DiscoverViewModel), ("Discover", "SearchIcon") },
            { typeof(FavoritesViewModel), ("Favorite", "StarIcon") },
            { typeof(SettingsListViewModel), ("Settings", "SettingsIcon") },
        };

        public App()
        {
            // The license is registered before InitializeComponent loads the XAML, so Syncfusion
            // controls are licensed when they are created.
            SyncfusionLicenseProvider.RegisterLicense("YOUR_SYNCFUSION_LICENSE_KEY");
            InitializeComponent();
            ViewModelLocator.Initialize();
        }

        protected override void OnStart()
        {
            AppCenter.Start("ios=YOUR_IOS_APP_SECRET;android=YOUR_ANDROID_APP_SECRET;", typeof(Analytics), typeof(Crashes));

            // Gives Akavache its application name before any BlobCache use; OnSleep later shuts
            // the cache down.
            Akavache.Registrations.Start("Onstage");

            // Sets the resource culture before any page is built, so translated strings resolve in
            // the service's culture.
            AldaVan.Onstage.Resources.Translations.Culture = DependencyService.Resolve<ITranslationService>().GetCulture();

            // If the storage service is not registered, this throws and OnStart ends before
            // navigation is set up.
            var storageService = DependencyService.Resolve<IStorageService>() ?? throw new ArgumentNullException(nameof(IStorageService), "Storage service cannot be null.");

            // The removal runs without being awaited, so navigation may start before both keys are
            // gone.
            Task.Run(async () =>
            {
                await storageService.RemoveValueAsync("connectedToSSIDKey").ConfigureAwait(false);
                await storageService.RemoveValueAsync("streamUrlsKey").ConfigureAwait(false);
            });

            // Assigning MainPage and pushing pages must happen on the UI thread.
            Device.InvokeOnMainThreadAsync(async () =>
            {
                await InitializeNavigation().ConfigureAwait(false);
            });
        }

        protected override void OnSleep()
        {
            var storageService = DependencyService.Resolve<IStorageService>() ?? throw new ArgumentNullException(nameof(IStorageService), "Storage service cannot be null.");

            Task.Run(async () =>
            {
                await storageService.RemoveValueAsync("connectedToSSIDKey");
                await storageService.RemoveValueAsync("streamUrlsKey");
            });

            // Blocks the calling thread until the cache has shut down.
            Akavache.BlobCache.Shutdown().Wait();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // The null-conditional chain yields null when MainPage is not a TabbedPage, and the
            // NavigationPage cast expects each tab to be wrapped in one.
            var tabbedPage = Application.Current.MainPage as TabbedPage;

            if (((NavigationPage)tabbedPage?.CurrentPage)?.CurrentPage is DiscoverPage discoverPage)
            {
                ((DiscoverViewModel)discoverPage.BindingContext).LiveStreamEnabled = false;
            }

            if (((NavigationPage)tabbedPage?.CurrentPage)?.CurrentPage is EventDetailsPage eventDetailsPage)
            {
                // For event details, the view model is also reloaded with its current EventModel
                // after streaming is turned off.
                var vm = (EventDetailsViewModel)eventDetailsPage.BindingContext;
                vm.LiveStreamEnabled = false;

                Task.Run(async () =>
                {
                    await vm.InitializeAsync(vm.EventModel);
                });
            }
        }

        private async Task InitializeNavigation()
        {
            try
            {
                // While onboarding is pending, the onboarding page replaces the whole shell and no
                // tabs are built.
                if (AppSettings.ShowOnboarding)
                {
                    MainPage = new OnboardingPage();
                    return;
                }

                // Builds the tabs from Tabs and RoutingTable, with DiscoverViewModel as the
                // starting page.
                await DependencyService.Resolve<Services.Navigation.INavigationService>()
                    .InitializeAsync<DiscoverViewModel>(RoutingTable, Tabs).ConfigureAwait(false);


            }
            catch (Exception ex)
            {
                // The exception is reported and then rethrown, so it surfaces in the task started
                // by OnStart.
                AsyncErrorHandler.HandleException(ex);
                throw;
            }
        }
    }
}
