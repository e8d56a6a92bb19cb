/*
 * Drives the Favorite and Settings tabs of a started app, choosing a tab by setting the
 * TabbedPage's current page on the UI thread. The favourites test saves the first Discover event,
 * then lists, refreshes and opens it. It removes the event again at the end. The settings tests
 * read the rows and the version, then open one row and go back.
 */
using System.Linq;
using AldaVan.Onstage.Core.Controls.Markdown;
using AldaVan.Onstage.Core.Services.Storage;
using AldaVan.Onstage.Core.ViewModels.MainPages;
using AldaVan.Onstage.Core.ViewModels.Settings;
using AldaVan.Onstage.Core.Views;
using AldaVan.Onstage.Core.Views.Settings;
using AldaVan.Onstage.Resources;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;
using static AldaVan.Onstage.Tests.Driver;

namespace AldaVan.Onstage.Tests
{
    /// <summary>J22-J24: the Favorite and Settings tabs.</summary>
    public class TabJobTests
    {
        /// <summary>
        /// Indexes follow the tab order Discover 0, Favorite 1, Settings 2 checked in J2; the page
        /// returned is the one Phone reports as shown.
        /// </summary>
        static TPage OpenTab<TPage>(int index) where TPage : Page
        {
            var tabs = (TabbedPage)Application.Current.MainPage;
            Phone.Invoke(() => tabs.CurrentPage = tabs.Children[index]);
            return WaitForPage<TPage>();
        }

        [Fact]
        public void J22_favourites_list_the_saved_events_refresh_and_open_them()
        {
            StartPastOnboarding();
            var discover = WaitForPage<DiscoverPage>();
            var favorites = OpenTab<FavoritesPage>(1);
            var viewModel = (FavoritesViewModel)favorites.BindingContext;
            // Returning null until the view model is visible keeps WaitFor waiting, so the empty
            // check runs on a loaded list rather than before loading.
            Assert.Empty(WaitFor(() => viewModel.IsVisible ? viewModel.FavoriteEvents : null));

            OpenTab<DiscoverPage>(0);
            var discoverViewModel = (DiscoverViewModel)discover.BindingContext;
            WaitFor(() => discoverViewModel.Events.Count > 0);
            Phone.Invoke(() => discoverViewModel.Events[0].AddEventToFavoritesCommand.Execute(null));
            // Waiting for the Info dialog makes sure the save has finished before the tab changes.
            WaitForDialog(Translations.Info);
            OpenTab<FavoritesPage>(1);

            var list = WaitFor(() => FindAll<ListView>(favorites).FirstOrDefault());
            WaitFor(() => viewModel.FavoriteEvents?.Count() == 1);
            var texts = FindAll<Label>(list).Select(l => l.Text).ToArray();
            // Only the title and venue labels are compared, in row order; other labels in the row
            // are filtered out, and a label reading 01 is checked separately.
            Assert.Equal(new[] { "New Year's Concert", "Krakow Philharmonic" }, texts.Where(t => t == "New Year's Concert" || t == "Krakow Philharmonic"));
            Assert.Contains("01", texts);

            // BeginRefresh runs the pull-to-refresh path; the wait needs the indicator to stop and
            // the single favourite to still be listed.
            Phone.Invoke(list.BeginRefresh);
            WaitFor(() => !list.IsRefreshing && viewModel.FavoriteEvents?.Count() == 1);

            Phone.Invoke(() => list.NotifyRowTapped(0, null));
            var details = WaitForPage<EventDetailsPage>();
            Assert.Equal("New Year's Concert", WaitFor(() => details.Title));
            // The details page must be pushed on the Favorite tab's own NavigationPage.
            Assert.Same(details, ((NavigationPage)favorites.Parent).CurrentPage);

            // Back on the list without network, the failed reload does not escape to the UI thread.
            Emulator.NetworkAccess = NetworkAccess.None;
            // Popping back makes the list reload with no network; Settle lets pending UI work
            // finish before Unhandled is checked.
            Phone.Invoke(() => favorites.Navigation.PopAsync());
            WaitForPage<FavoritesPage>();
            Phone.Settle();
            Assert.Empty(Phone.Unhandled);
            // Removes the saved favourite so it is not left in storage after the test.
            DependencyService.Resolve<IStorageService>().RemoveAsync(viewModel.FavoriteEvents.First()).Wait();
        }

        [Fact]
        public void J23_settings_list_their_translated_rows_and_the_version()
        {
            StartPastOnboarding();
            WaitForPage<DiscoverPage>();
            var settings = OpenTab<SettingsListPage>(2);
            var viewModel = (SettingsListViewModel)settings.BindingContext;

            // Version is a string, so WaitFor waits until it is no longer null.
            WaitFor(() => viewModel.Version);
            // Only labels bound to a setting view model count, which keeps the version and other
            // labels out of the comparison.
            Assert.Equal(new[] { "About ONSTAGE", "FAQ", "Terms of service", "Third-party licenses" },
                FindAll<Label>(settings, l => l.BindingContext is BaseSettingViewModel).Select(l => l.Text));
            Assert.Equal(Xamarin.Essentials.AppInfo.VersionString, viewModel.Version);
        }

        [Fact]
        public void J24_a_setting_opens_its_page_with_title_and_laid_out_text_and_back_returns()
        {
            StartPastOnboarding();
            WaitForPage<DiscoverPage>();
            var settings = OpenTab<SettingsListPage>(2);
            // The row is the StackLayout bound to that setting that carries a gesture recognizer,
            // so the tap has something to react to.
            var row = WaitFor(() => FindAll<StackLayout>(settings, s => (s.BindingContext as BaseSettingViewModel)?.Title == "Third-party licenses"
                                                                        && s.GestureRecognizers.Count > 0).FirstOrDefault());

            Tap(row);

            var page = WaitForPage<GenericSettingsPage>();
            Assert.Equal("Third-party licenses", ((BaseSettingViewModel)page.BindingContext).Title);
            // The pattern match collects the label texts and gives null while there are none, so
            // WaitFor retries until the markdown has been laid out.
            var lines = WaitFor(() => FindAll<Label>(Find<SettingsMarkdownView>(page)).Select(l => l.FormattedText?.ToString()).ToList() is var l && l.Count > 0 ? l : null);
            Assert.Equal("Third-party licenses", lines[0]);
            Assert.Contains("• Refit - MIT License, .NET Foundation and Contributors", lines);

            // Find takes the first ImageButton on the page as the back control; tapping it must
            // bring back the very same settings page instance.
            Tap(Find<ImageButton>(page));
            Assert.Same(settings, WaitForPage<SettingsListPage>());
        }
    }
}
