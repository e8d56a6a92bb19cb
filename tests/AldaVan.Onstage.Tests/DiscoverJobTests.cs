using System.Linq;
using System.Threading.Tasks;
using AldaVan.Onstage.Core.Dtos;
using AldaVan.Onstage.Core.Exceptions;
using AldaVan.Onstage.Core.Services.Cache;
using AldaVan.Onstage.Core.Services.Network;
using AldaVan.Onstage.Core.Services.Storage;
using AldaVan.Onstage.Core.ViewModels.Discover;
using AldaVan.Onstage.Core.ViewModels.MainPages;
using AldaVan.Onstage.Core.Views;
using AldaVan.Onstage.Resources;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;
using static AldaVan.Onstage.Tests.Driver;

namespace AldaVan.Onstage.Tests
{
    /// <summary>J4-J10 and J25: the Discover tab and the public network calls, against the events server stand-in.</summary>
    public class DiscoverJobTests
    {
        /// <summary>
        /// By default it waits for 10 rows, the first page here; later steps read more pages on top
        /// of it.
        /// </summary>
        static (DiscoverPage page, ListView list, DiscoverViewModel viewModel) OpenDiscover(int expectedRows = 10)
        {
            StartPastOnboarding();
            var page = WaitForPage<DiscoverPage>();
            var list = Find<ListView>(page);
            var viewModel = (DiscoverViewModel)page.BindingContext;
            WaitFor(() => viewModel.Events.Count == expectedRows && !viewModel.IsBusy);
            return (page, list, viewModel);
        }

        /// <summary>
        /// The titles are read on the UI thread, where the collection is changed.
        /// </summary>
        static string[] Titles(DiscoverViewModel viewModel) => Phone.Invoke(() => viewModel.Events.Select(e => e.Title).ToArray());

        /// <summary>
        /// The banner is the first label inside a visible Grid whose parent is a StackLayout; it is
        /// null until shown, so WaitFor keeps waiting.
        /// </summary>
        static string Banner(DiscoverPage page) => WaitFor(() =>
            FindAll<Label>(page, l => l.Parent is Grid grid && grid.IsVisible && grid.Parent is StackLayout).FirstOrDefault()?.Text);

        [Fact]
        public void J4_nearby_events_are_listed_nearest_first()
        {
            var (page, list, _) = OpenDiscover();

            // The first row's labels come in order: day, month, year, the stream tag, title and
            // place.
            var firstRow = FindAll<Label>(list).Take(7).Select(l => l.Text).ToArray();
            Assert.Equal(new[] { "01", "Jan", "2027", "ONSTAGE STREAM AT THE VENUE", "New Year's Concert", "Krakow Philharmonic" }, firstRow.Take(6));
            var locations = list.ItemsSource.Cast<DiscoverEventViewModel>().Select(e => e.Location).ToArray();
            // Distinct keeps the first place of each run, so the first three are the three nearest
            // places in distance order.
            Assert.Equal(new[] { "Krakow Philharmonic", "ICE Krakow Congress Centre", "National Forum of Music" },
                locations.Distinct().Take(3));
        }

        [Theory]
        [InlineData("no position")]
        [InlineData("no permission")]
        [InlineData("no network")]
        [InlineData("location off")]
        public void J4_a_missing_position_permission_or_network_shows_its_banner(string missing)
        {
            // The action runs before the app starts, so the app meets the missing condition from
            // its first location lookup.
            StartPastOnboarding(() =>
            {
                if (missing == "no position") Emulator.Position = null;
                if (missing == "no permission") Emulator.PermissionAnswer = _ => PermissionStatus.Denied;
                if (missing == "no network") Emulator.NetworkAccess = NetworkAccess.None;
                if (missing == "location off") Emulator.LocationEnabled = false;
            });
            var page = WaitForPage<DiscoverPage>();

            // A missing position and a refused permission both end in the same permissions banner.
            var expected = missing switch
            {
                "no network" => Translations.UnableToDownloadNoInternet,
                "location off" => Translations.LocationNotSupportedInDevice,
                _ => Translations.MissingLocationPermissions
            };
            Assert.Equal(expected, Banner(page));
            Assert.Empty(Phone.Unhandled);
        }

        [Fact]
        public void J4_a_permission_failure_with_results_asks_to_open_the_app_settings()
        {
            // A permission that is not declared makes the request fail; the app then asks to open
            // its settings, yet the list still loads its 10 rows.
            StartPastOnboarding(() => Emulator.UndeclaredPermissions.Add("LocationWhenInUse"));
            var page = WaitForPage<DiscoverPage>();

            Assert.Equal(Translations.EnableLocationPermissions, WaitForDialog(Translations.Info).Message);
            Assert.Equal("Settings: app settings", WaitFor(() => Emulator.Requests.LastOrDefault()));
            Assert.Equal(10, ((DiscoverViewModel)page.BindingContext).Events.Count);
        }

        [Fact]
        public void J5_pull_to_refresh_reloads_from_the_current_position_on_the_ui_thread_and_the_spinner_stops()
        {
            var (_, list, viewModel) = OpenDiscover();
            Phone.Invoke(() => viewModel.Events.Clear());
            var changedOffUiThread = false;
            // IsInvokeRequired is true for a change made off the UI thread, and the flag stays set
            // once any change was made there.
            viewModel.Events.CollectionChanged += (_, _) => changedOffUiThread |= Phone.IsInvokeRequired;
            // A new position is set so that the refreshed list must come from it; its first row
            // differs from the first load.
            Emulator.Position = new Location(48.2, 16.37);

            Phone.Invoke(list.BeginRefresh);

            WaitFor(() => viewModel.Events.Count == 10 && !list.IsRefreshing);
            Assert.Equal("Piano Recital", Titles(viewModel)[0]);
            Assert.False(changedOffUiThread);
        }

        [Fact]
        public void J6_reaching_the_last_row_appends_the_next_page()
        {
            var (page, list, viewModel) = OpenDiscover();

            // Showing the last cell asks for more rows; 10 plus the next page of 4 gives 14, all
            // with distinct titles, so no row was loaded twice.
            Phone.Invoke(() => list.SendCellAppearing(list.TemplatedItems.Last()));

            WaitFor(() => viewModel.Events.Count == 14);
            Assert.Equal(14, Titles(viewModel).Distinct().Count());

            // After a search is cleared, load more starts again from the second page.
            var searchBar = Find<SearchBar>(page);
            Phone.Invoke(() => searchBar.Text = "chopin");
            Phone.Invoke(((ISearchBarController)searchBar).OnSearchButtonPressed);
            WaitFor(() => viewModel.Events.Count == 1);
            // Clearing the search text alone reloads the first 10 rows; the next load more must
            // give 14 again, not skip a page.
            Phone.Invoke(() => searchBar.Text = string.Empty);
            WaitFor(() => viewModel.Events.Count == 10);
            Phone.Invoke(() => list.SendCellAppearing(list.TemplatedItems.Last()));
            WaitFor(() => viewModel.Events.Count == 14);
        }

        [Fact]
        public void J7_search_shows_matches_keeps_the_list_on_no_match_and_clearing_reloads()
        {
            var (page, list, viewModel) = OpenDiscover();
            var searchBar = Find<SearchBar>(page);

            Phone.Invoke(() => searchBar.Text = "chopin");
            Phone.Invoke(((ISearchBarController)searchBar).OnSearchButtonPressed);
            WaitFor(() => viewModel.Events.Count == 1);
            Assert.Equal("Chopin Evening", Titles(viewModel)[0]);
            // Load more is disabled while a search result is shown.
            Assert.False(viewModel.LoadMoreCommand.CanExecute(null));

            Phone.Invoke(() => searchBar.Text = "nothing like this");
            Phone.Invoke(((ISearchBarController)searchBar).OnSearchButtonPressed);
            // A search with no match shows the NoContent banner and keeps the previous result.
            Assert.Equal(Translations.NoContent, Banner(page));
            Assert.Equal("Chopin Evening", Titles(viewModel).Single());

            Phone.Invoke(() => searchBar.Text = string.Empty);
            WaitFor(() => viewModel.Events.Count == 10);
        }

        [Fact]
        public void J8_the_star_on_an_item_saves_and_removes_the_favourite()
        {
            var (_, list, viewModel) = OpenDiscover();
            var star = FindAll<ImageButton>(list).First();
            var item = (DiscoverEventViewModel)star.BindingContext;

            Tap(star);
            Assert.Equal(Translations.AddedToFavorites, WaitForDialog(Translations.Info).Message);
            Assert.True(item.IsStored);
            // The star's image turns to the filled icon once the event is stored.
            Assert.Equal("StarFilledIcon", ((FileImageSource)star.Source).File);

            Tap(star);
            WaitFor(() => !item.IsStored);
            WaitForDialog(Translations.Info, Translations.RemovedFromFavorites);
            // Result blocks until the storage answers.
            Assert.False(DependencyService.Resolve<IStorageService>().IsSavedAsync(item).Result);
        }

        [Fact]
        public void J9_tapping_an_item_opens_its_details()
        {
            var (_, list, _) = OpenDiscover();

            Phone.Invoke(() => list.NotifyRowTapped(1, null));

            var details = WaitForPage<EventDetailsPage>();
            Assert.Equal("Beethoven Symphonies", WaitFor(() => details.Title));
        }

        [Fact]
        public void J9_an_item_that_cannot_be_fetched_leaves_the_list_shown_and_not_busy()
        {
            var (page, list, viewModel) = OpenDiscover();
            // Emptying the event cache and going offline leaves no way to fetch the tapped event's
            // details.
            DependencyService.Resolve<ICacheService<EventDto>>().RemoveAllAsync().Wait();
            Emulator.NetworkAccess = NetworkAccess.None;

            Phone.Invoke(() => list.NotifyRowTapped(2, null));

            WaitFor(() => !viewModel.IsBusy);
            Assert.Same(page, Phone.ShownPage);
            Assert.Empty(Phone.Unhandled);
        }

        [Fact]
        public void J10_the_live_stream_button_follows_the_stored_flag_and_opens_the_stream()
        {
            var (page, _, viewModel) = OpenDiscover();
            var storage = DependencyService.Resolve<IStorageService>();
            storage.StoreValueAsync("connectedToSSIDKey", true).Wait();
            storage.StoreValueAsync("streamUrlsKey", new[] { "http://127.0.0.1/cam0" }).Wait();
            var tabs = (TabbedPage)Application.Current.MainPage;
            // Switching to another tab and back makes Discover appear again, so it picks up the
            // stored flag and stream address.
            Phone.Invoke(() => tabs.CurrentPage = tabs.Children[1]);
            Phone.Invoke(() => tabs.CurrentPage = tabs.Children[0]);

            var streamButton = WaitFor(() => FindAll<ImageButton>(page, b => b.Command == viewModel.ShowStreamCommand && b.IsVisible).FirstOrDefault());
            Tap(streamButton);

            var stream = WaitForPage<LiveStreamPage>();
            Assert.Equal("http://127.0.0.1/cam0", WaitFor(() => ((LiveStreamViewModel)stream.BindingContext).StreamUrl));
        }

        [Fact]
        public async Task J25_public_calls_answer_from_the_server_and_need_the_network()
        {
            StartPastOnboarding();
            WaitForPage<DiscoverPage>();

            await NetworkManager.Instance.WarmupAsync();
            Assert.Contains("Krakow Philharmonic", await NetworkManager.Instance.FetchSuggestions("krak"));
            var clientEvents = await new ApiClient().CreateClient().GetClientEventsAsync("client2");
            Assert.Equal(new[] { "ev04", "ev05", "ev08", "ev09" }, clientEvents.Select(e => e.EventId));

            // Offline, the same call fails with an AppException whose code is
            // UNABLE_TO_ACCESS_NETWORK.
            Emulator.NetworkAccess = NetworkAccess.None;
            var error = await Assert.ThrowsAsync<AppException>(() => NetworkManager.Instance.FetchSuggestions("krak"));
            Assert.Equal(ExceptionCode.UNABLE_TO_ACCESS_NETWORK, error.Code);
        }
    }
}
