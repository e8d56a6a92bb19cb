/*
 * Runs the app through start, onboarding, sleep and resume using Driver, which points it at the
 * local events server and a fresh data folder. J1 stores a stream key and then restarts on the
 * same folder. J2 lets the onboarding carousel advance by itself and checks the tabs that follow.
 * J3 starts past onboarding and fires the lifecycle events on the UI thread.
 */
using System.Linq;
using AldaVan.Onstage.Core.Services.Storage;
using AldaVan.Onstage.Core.ViewModels.MainPages;
using AldaVan.Onstage.Core.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;
using static AldaVan.Onstage.Tests.Driver;

namespace AldaVan.Onstage.Tests
{
    /// <summary>J1-J3: start, onboarding, sleep and resume.</summary>
    public class StartJobTests
    {
        [Fact]
        public void J1_first_start_shows_onboarding_and_clears_stream_keys()
        {
            Start();
            var storage = DependencyService.Resolve<IStorageService>();
            // The key is stored after the first start, so the second start on the same data folder
            // is the one expected to clear it.
            storage.StoreValueAsync("streamUrlsKey", new[] { "rtmp://cam0" }).Wait();

            WaitForPage<OnboardingPage>();
            Start(Emulator.DataDirectory);

            WaitFor(() => storage.GetValue<string[]>("streamUrlsKey") == null);
        }

        [Fact]
        public void J2_onboarding_moves_on_then_shows_the_tabs_and_is_not_shown_again()
        {
            Start();
            var carousel = (CarouselView)WaitForPage<OnboardingPage>().FindByName("CarouselView");
            Assert.Equal(new[] { "second_en.png", "third_en.png" },
                ((System.Collections.Generic.IEnumerable<Core.Models.OnboardingItem>)carousel.ItemsSource).Select(i => i.ImageSource));

            // The carousel is expected to reach its second item on its own within five seconds,
            // then give way to the tabs.
            WaitFor(() => carousel.Position == 1, 5);
            var tabs = WaitFor(() => Application.Current.MainPage as TabbedPage, 10);

            Assert.Equal(new[] { "Discover", "Favorite", "Settings" }, tabs.Children.Select(t => t.Title));
            Assert.False(Preferences.Get("ShowOnboarding", true));
            // Restarting on the same data folder, where ShowOnboarding is now false, must open
            // straight on Discover.
            Start(Emulator.DataDirectory);
            WaitForPage<DiscoverPage>();
        }

        [Fact]
        public void J3_sleep_clears_stream_keys_and_resume_turns_the_stream_off()
        {
            var app = StartPastOnboarding();
            var discover = WaitForPage<DiscoverPage>();
            var storage = DependencyService.Resolve<IStorageService>();
            // Both flags are set before sleep so that sleep and resume each have something to
            // reset.
            storage.StoreValueAsync("connectedToSSIDKey", true).Wait();
            var viewModel = (DiscoverViewModel)discover.BindingContext;
            Phone.Invoke(() => viewModel.LiveStreamEnabled = true);

            Phone.Invoke(app.SendSleep);
            WaitFor(() => !storage.GetValue<bool>("connectedToSSIDKey"));
            Phone.Invoke(app.SendResume);
            Assert.False(viewModel.LiveStreamEnabled);

            var list = Find<ListView>(discover);
            WaitFor(() => viewModel.Events.Count > 0);
            // Opening the first event's details turns its live stream on, so the second resume is
            // checked on the details page as well.
            Phone.Invoke(() => list.NotifyRowTapped(0, null));
            var details = (EventDetailsViewModel)WaitForPage<EventDetailsPage>().BindingContext;
            WaitFor(() => details.LiveStreamEnabled);
            Phone.Invoke(app.SendResume);
            Assert.False(details.LiveStreamEnabled);
        }
    }
}
