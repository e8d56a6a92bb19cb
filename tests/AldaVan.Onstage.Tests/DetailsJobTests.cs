/*
 * Drives the running app from the Discover list into an event's details page and checks what that
 * page shows and what each of its rows, buttons and links opens. Every test starts with
 * OpenDetails, which starts the app past onboarding and hands over to OpenFromDiscover; that
 * method taps the row with the wanted title and waits until the details page has its title and
 * notes. Outside effects are read back as text lines from Emulator.Requests, such as "Browser:
 * ..." or "Email: ...", and dialogs are answered through Phone.AnswerDialog. State that outlives
 * one test, the default culture and the device calendars, is put back in finally blocks.
 */
using System;
using System.Globalization;
using System.Linq;
using AldaVan.Onstage.Core.ViewModels.Details;
using AldaVan.Onstage.Core.ViewModels.MainPages;
using AldaVan.Onstage.Core.Views;
using AldaVan.Onstage.Core.Views.Templates;
using AldaVan.Onstage.Resources;
using Plugin.Calendars;
using Calendar = Plugin.Calendars.Abstractions.Calendar;
using Syncfusion.SfPdfViewer.XForms;
using Syncfusion.SfRating.XForms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;
using static AldaVan.Onstage.Tests.Driver;

namespace AldaVan.Onstage.Tests
{
    /// <summary>J11-J21: the event details page and what it opens, against the events server stand-in.</summary>
    public class DetailsJobTests
    {
        /// <summary>Opens the details of the Discover row showing the given title (New Year's Concert has every section).</summary>
        static (EventDetailsPage page, EventDetailsViewModel viewModel) OpenDetails(string title = "New Year's Concert", Action device = null)
        {
            // The device action, when given, goes to StartPastOnboarding; the Polish test uses it
            // to set the culture before the app shows anything.
            StartPastOnboarding(device);
            return OpenFromDiscover(title);
        }

        static (EventDetailsPage page, EventDetailsViewModel viewModel) OpenFromDiscover(string title = "New Year's Concert")
        {
            var discover = WaitForPage<DiscoverPage>();
            var viewModel = (DiscoverViewModel)discover.BindingContext;
            // FindIndex gives -1 while the title is not listed, which this turns into null, so
            // WaitFor keeps polling; once "New Year's Concert" is, say, the first row, it gives 0.
            var row = WaitFor(() => viewModel.Events.ToList().FindIndex(e => e.Title == title) is var i && i >= 0 ? (int?)i : null);
            var list = Find<ListView>(discover);
            // The tap is raised by row index on the UI thread through Phone.Invoke, with no item
            // argument, as a real tap would arrive.
            Phone.Invoke(() => list.NotifyRowTapped(row.Value, null));
            var page = WaitForPage<EventDetailsPage>();
            // Waiting for Notes as well as the title keeps later assertions from reading a page
            // whose sections are still loading.
            WaitFor(() => page.Title == title && page.Notes != null);
            return (page, (EventDetailsViewModel)page.BindingContext);
        }

        /// <summary>
        /// Gives the first matching view that is visible, and null until one is, so hidden copies
        /// of the same control are skipped.
        /// </summary>
        static View Visible<T>(Element root, Func<T, bool> match) where T : View =>
            WaitFor(() => FindAll(root, match).FirstOrDefault(v => v.IsVisible));

        /// <summary>
        /// Reads the newest recorded request under a lock on the list; while the list is empty this
        /// is null and WaitFor keeps waiting.
        /// </summary>
        static string LastRequest() => WaitFor(() => { lock (Emulator.Requests) return Emulator.Requests.LastOrDefault(); });

        [Fact]
        public void J11_details_show_the_event_and_only_the_sections_with_content()
        {
            var (page, viewModel) = OpenDetails();

            Assert.Equal("Krakow Philharmonic", page.Place);
            Assert.Equal(("Krakow", "Poland"), (viewModel.City, viewModel.Country));
            Assert.Contains("New Year's Concert at Krakow Philharmonic", page.HtmlContent.Html);
            Assert.Equal(new DateTime(2027, 1, 1, 19, 0, 0), page.EventDate);
            Assert.EndsWith("/images/ev01.jpg", page.Image);
            Assert.True(page.IsPremium);
            Assert.Equal(new[] { "Anna Kowalska", "Philharmonic Orchestra" }, page.Artists.Select(a => a.Title));
            Assert.Equal(new[] { "The Blue Danube", "Radetzky March" }, page.EventPlan.Select(w => w.Title));
            // Each work in the event plan has its own note button, so two works give two buttons
            // bound to NoteViewModel.
            Assert.Equal(2, FindAll<DetailSectionButtonTemplate>(page, b => b.BindingContext is NoteViewModel).Count);
            Assert.True(page.IsArtistSectionVisible && page.IsComposersSectionVisible && page.IsPlanSectionVisible && page.IsNotesSectionVisible
                        && page.IsSponsorsSectionVisible && page.IsOrganizersSectionVisible && page.IsQuestionnaireSectionVisible);
            Assert.True(viewModel.IsEmailSectionVisible && viewModel.IsFacebookIconVisible && viewModel.IsInstagramIconVisible && viewModel.IsBuyTicketVisible);

            // A second OpenDetails starts the app again past onboarding, this time for an event
            // whose data has none of the optional sections.
            var (plain, plainViewModel) = OpenDetails("Beethoven Symphonies");
            Assert.False(plain.IsArtistSectionVisible || plain.IsComposersSectionVisible || plain.IsPlanSectionVisible || plain.IsNotesSectionVisible
                         || plain.IsSponsorsSectionVisible || plain.IsOrganizersSectionVisible || plain.IsQuestionnaireSectionVisible);
            Assert.False(plainViewModel.IsEmailSectionVisible || plainViewModel.IsFacebookIconVisible || plainViewModel.IsInstagramIconVisible);
        }

        [Fact]
        public void J11_a_device_in_the_events_language_shows_its_local_texts()
        {
            // The process-wide default culture is saved here and restored in finally, so later
            // tests do not run in Polish if an assertion fails.
            var english = CultureInfo.DefaultThreadCurrentCulture;
            try
            {
                // With a pl-PL device the Discover row carries the Polish title, so the row is
                // looked up by that title.
                var (page, viewModel) = OpenDetails("Koncert noworoczny", () => CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("pl-PL"));
                Assert.Equal("Filharmonia Krakowska", page.Place);
                Assert.Equal(("Kraków", "Polska"), (viewModel.City, viewModel.Country));
                Assert.Equal("skrzypce", page.Artists.First().Subtitle);
            }
            finally
            {
                CultureInfo.DefaultThreadCurrentCulture = english;
            }
        }

        [Fact]
        public void J12_an_artist_row_opens_its_detail_page_and_back_closes_it()
        {
            var (page, _) = OpenDetails();
            // The artist row is found through its bound view model rather than its label text.
            Tap(Find<DetailSectionButtonTemplate>(page, b => (b.BindingContext as ArtistDetailViewModel)?.Title == "Anna Kowalska"));

            var detail = WaitForPage<GenericDetailPage>();
            var artist = (ArtistDetailViewModel)detail.BindingContext;
            Assert.Equal(("Anna Kowalska", "violin", "Soloist."), (artist.Title, artist.Subtitle, artist.Description));

            // The detail page's ImageButton closes it; Assert.Same checks that the same details
            // page is shown again, not a newly built one.
            Tap(Find<ImageButton>(detail));
            Assert.Same(page, WaitForPage<EventDetailsPage>());
        }

        [Fact]
        public void J13_a_note_opens_the_pdf_viewer_with_the_downloaded_notes()
        {
            var (page, _) = OpenDetails();
            Tap(Find<DetailSectionButtonTemplate>(page, b => (b.BindingContext as NoteViewModel)?.Title == "The Blue Danube"));

            var viewer = WaitForPage<PdfViewerPage>();
            var document = WaitFor(() => Find<SfPdfViewer>(viewer).LoadedDocument);
            // A downloaded PDF starts with the "%PDF" header, so reading the loaded stream as text
            // is enough to tell it from an error body.
            Assert.StartsWith("%PDF", new System.IO.StreamReader(document).ReadToEnd());
            Assert.Equal("The Blue Danube", ((PdfViewerViewModel)viewer.BindingContext).Title);

            Tap(Find<ImageButton>(viewer));
            WaitForPage<EventDetailsPage>();

            // Offline the download fails: the viewer stops being busy and nothing escapes to the UI thread.
            Emulator.NetworkAccess = NetworkAccess.None;
            // The second note is used because the first one's download already succeeded; only
            // this tap meets the missing network.
            Tap(Find<DetailSectionButtonTemplate>(page, b => (b.BindingContext as NoteViewModel)?.Title == "Radetzky March"));
            var failed = WaitForPage<PdfViewerPage>();
            // The page still opens offline; only its busy flag ends, and the viewer stays without
            // a document.
            WaitFor(() => !((PdfViewerViewModel)failed.BindingContext).IsBusy);
            Assert.Null(Find<SfPdfViewer>(failed).LoadedDocument);
            Assert.Empty(Phone.Unhandled);
        }

        [Fact]
        public void J14_links_open_in_the_browser_or_mail_and_a_bad_address_is_refused()
        {
            var (page, viewModel) = OpenDetails();

            // Sponsor and organizer rows are StackLayouts recognised by the view model they are
            // bound to.
            Tap(Find<StackLayout>(page, s => s.BindingContext is SponsorViewModel));
            Assert.Equal("Browser: https://krakow.example/", LastRequest());
            Tap(Find<StackLayout>(page, s => s.BindingContext is OrganizerViewModel));
            Assert.Equal("Browser: https://filharmonia.example/", LastRequest());
            Tap(Visible<Label>(page, l => l.Text == Translations.Questionnaire));
            Assert.Equal("Browser: https://survey.example/onstage/ev01", LastRequest());
            // The Instagram button is picked by its command parameter, which is the view model's
            // own InstagramUrl.
            Tap(Visible<ImageButton>(page, b => b.CommandParameter as string == viewModel.InstagramUrl));
            Assert.Equal("Browser: https://instagram.example/filharmonia", LastRequest());
            Tap(Visible<Label>(page, l => l.Text == "tickets@filharmonia.example"));
            Assert.StartsWith("Email: to tickets@filharmonia.example", LastRequest());

            // The command is run directly with an address that has a space in it, which cannot be
            // opened, so an error dialog is expected instead of a request.
            Phone.Invoke(() => viewModel.OpenInBrowserCommand.Execute("http://bad address"));
            Assert.Equal(Translations.CannotOpenLink, WaitForDialog(Translations.Error).Message);
        }

        [Fact]
        public void J15_buying_a_ticket_asks_first_and_cancel_opens_nothing()
        {
            var (page, _) = OpenDetails();
            // The button text is the translated label upper-cased, so the search compares against
            // ToUpperInvariant.
            var buy = Visible<Button>(page, b => b.Text == Translations.BuyTicket.ToUpperInvariant());

            // Answering Cancel must open nothing; Settle lets pending work finish before checking
            // that no request was recorded at all.
            Phone.AnswerDialog = dialog => dialog.Cancel;
            Tap(buy);
            WaitForDialog(Translations.BuyTicket);
            Phone.Settle();
            Assert.Empty(Emulator.Requests);

            // Taking the dialog's first button confirms, and the ticket page then opens in the
            // browser.
            Phone.AnswerDialog = dialog => dialog.Buttons.First();
            Tap(buy);
            Assert.Equal("Browser: https://tickets.example/ev01", LastRequest());
        }

        [Fact]
        public void J16_share_and_navigation_hand_the_event_to_other_apps()
        {
            var (page, viewModel) = OpenDetails();

            Tap(Visible<ImageButton>(page, b => b.Command == viewModel.ShareEventCommand));
            Assert.Equal("Share: I am attending New Year's Concert using ONSTAGE mobile app https://play.google.com/store/apps/details?id=pl.galsalor.asc.onstage", LastRequest());

            Tap(Visible<ImageButton>(page, b => b.Command == viewModel.OpenInNavigationCommand));
            // The destination is the percent-encoded text "Kraków, Polska, Krakow Philharmonic":
            // the city and country come from the Polish texts while the place stays English.
            Assert.Equal("Launcher: https://www.google.com/maps/dir/?api=1&destination=Krak%C3%B3w%2C+Polska%2C+Krakow+Philharmonic", LastRequest());
        }

        [Fact]
        public void J17_add_to_calendar_writes_the_event_into_the_chosen_calendar()
        {
            var (page, viewModel) = OpenDetails();
            var work = new Calendar { Name = "Work" };
            var home = new Calendar { Name = "Home" };
            // The calendar list is changed under a lock on itself, and every test here that adds
            // calendars clears them in finally, so the no-calendars test finds the list empty.
            lock (CrossCalendars.Device.Calendars) CrossCalendars.Device.Calendars.AddRange(new[] { work, home });
            try
            {
                // The calendar chooser is answered with "Home"; any other dialog takes its first
                // button.
                Phone.AnswerDialog = dialog => dialog.Title == Translations.AddToCalendar ? "Home" : dialog.Buttons.First();
                Tap(Visible<ImageButton>(page, b => b.Command == viewModel.AddEventToCalendarCommand));

                Assert.Equal(Translations.EventAddedToCalendar, WaitForDialog(Translations.Info).Message);
                var added = home.Events.Single();
                // The calendar entry uses the Polish title and runs two hours, 19:00 to 21:00,
                // with one reminder 15 minutes before.
                Assert.Equal(("Koncert noworoczny", new DateTime(2027, 1, 1, 19, 0, 0), new DateTime(2027, 1, 1, 21, 0, 0)), (added.Name, added.Start, added.End));
                Assert.Equal(TimeSpan.FromMinutes(15), added.Reminders.Single().TimeBefore);
                Assert.Empty(work.Events);
            }
            finally
            {
                lock (CrossCalendars.Device.Calendars) CrossCalendars.Device.Calendars.Clear();
            }
        }

        [Fact]
        public void J17_no_calendars_refusal_and_cancel_add_nothing()
        {
            var (_, viewModel) = OpenDetails();

            // With no calendars on the device, the command ends at an error dialog before any
            // chooser is shown.
            Phone.Invoke(() => viewModel.AddEventToCalendarCommand.Execute(null));
            Assert.Equal(Translations.NoCalendarsAvailable, WaitForDialog(Translations.Error).Message);

            var calendar = new Calendar { Name = "Home" };
            lock (CrossCalendars.Device.Calendars) CrossCalendars.Device.Calendars.Add(calendar);
            try
            {
                // Cancelling the chooser must add nothing; waiting for the dialog proves the
                // chooser was reached.
                Phone.AnswerDialog = dialog => dialog.Cancel;
                Phone.Invoke(() => viewModel.AddEventToCalendarCommand.Execute(null));
                WaitForDialog(Translations.AddToCalendar);

                Permissions.Reset();
                // Only calendar writing is denied, so the flow gets past the calendar list and
                // fails at the write permission.
                Emulator.PermissionAnswer = name => name == "CalendarWrite" ? PermissionStatus.Denied : PermissionStatus.Granted;
                Phone.Invoke(() => viewModel.AddEventToCalendarCommand.Execute(null));
                WaitForDialog(Translations.Error, Translations.MissingCalendarPermissions);
                Assert.Empty(calendar.Events);
            }
            finally
            {
                lock (CrossCalendars.Device.Calendars) CrossCalendars.Device.Calendars.Clear();
            }
        }

        [Fact]
        public void J18_a_rating_is_stored_and_shown_when_the_event_reopens()
        {
            var (page, _) = OpenDetails();
            // Rate sets the value and then raises the change-completed event, as a tap on a star
            // would; popping the page closes the details before reopening.
            Phone.Invoke(() => Find<SfRating>(page).Rate(4));
            Phone.Invoke(() => page.Navigation.PopAsync());

            var (reopened, _) = OpenFromDiscover();
            // Value is 0 until the stored rating is applied to the reopened page, so 0 is turned
            // into null and WaitFor keeps polling.
            Assert.Equal(4, WaitFor(() => Find<SfRating>(reopened).Value is var v && v > 0 ? (double?)v : null));
            // The rating is stored per event, so another event's preference key stays at its
            // default of 0.
            Assert.Equal(0, Preferences.Get("rating_client1_ev02", 0.0));
        }

        [Fact]
        public void J19_the_star_on_details_toggles_the_favourite()
        {
            var (page, viewModel) = OpenDetails();
            Assert.False(viewModel.IsStored);

            // A first tap stores the favourite and shows the filled star; a second tap removes it
            // again.
            Tap(Visible<ImageButton>(page, b => b.Command == viewModel.AddEventToFavoritesCommand));

            Assert.Equal(Translations.AddedToFavorites, WaitForDialog(Translations.Info).Message);
            Assert.Equal("StarFilledIcon", viewModel.IconToDisplay);
            Tap(Visible<ImageButton>(page, b => b.Command == viewModel.AddEventToFavoritesCommand));
            WaitFor(() => !viewModel.IsStored);
        }

        [Fact]
        public void J20_the_place_lists_its_events_earliest_first_and_opens_them()
        {
            var (page, _) = OpenDetails();
            // The place label is found by its name in the page's XAML.
            Tap(page.FindByName<Label>("PlaceLabel"));

            var atPlace = WaitForPage<EventsAtPlacePage>();
            var placeViewModel = (EventsAtPlaceViewModel)atPlace.BindingContext;
            Assert.Equal(new[] { "New Year's Concert", "Beethoven Symphonies", "Family Concert", "Jazz in the Old Town" },
                placeViewModel.Events.Select(e => e.Title));
            var list = Find<ListView>(atPlace);
            // Clearing the rows first makes the wait below prove that the refresh filled the list
            // again, with four rows and the spinner stopped.
            Phone.Invoke(() => placeViewModel.Events.Clear());
            Phone.Invoke(list.BeginRefresh);
            WaitFor(() => placeViewModel.Events.Count == 4 && !list.IsRefreshing);

            // Row 2 is Family Concert; its details open on the navigation page of the current tab,
            // below the place page.
            Phone.Invoke(() => list.NotifyRowTapped(2, null));
            var tab = (NavigationPage)((TabbedPage)Application.Current.MainPage).CurrentPage;
            WaitFor(() => (tab.CurrentPage as EventDetailsPage)?.Title == "Family Concert");

            Tap(Find<ImageButton>(atPlace, b => b.Command == placeViewModel.BackCommand));
            // The page shown after going back must be a details page other than the first one,
            // namely the one opened from the place list.
            var shown = WaitFor(() => Phone.ShownPage is EventDetailsPage details && details != page ? details : null);

            // Offline, tapping the place opens nothing and nothing escapes to the UI thread.
            Emulator.NetworkAccess = NetworkAccess.None;
            // Offline, the place list cannot load, so the tap must leave the same details page
            // shown.
            Tap(shown.FindByName<Label>("PlaceLabel"));
            Phone.Settle();
            Assert.Same(shown, Phone.ShownPage);
            Assert.Empty(Phone.Unhandled);
        }

        [Fact]
        public void J21_live_stream_plays_switches_cameras_and_closes()
        {
            var (page, viewModel) = OpenDetails();
            WaitFor(() => viewModel.LiveStreamEnabled);

            Tap(Visible<ImageButton>(page, b => b.Command == viewModel.OpenStreamCommand));
            var stream = WaitForPage<LiveStreamPage>();
            var streamViewModel = (LiveStreamViewModel)stream.BindingContext;
            // Streaming starts on the first camera; a box whose tap parameter is "2" then switches
            // to the third camera's address.
            WaitFor(() => streamViewModel.StreamUrl?.EndsWith("/stream/ev01/cam0"));
            Tap(Find<BoxView>(stream, b => b.GestureRecognizers.OfType<TapGestureRecognizer>().Any(t => "2".Equals(t.CommandParameter))));
            Assert.EndsWith("/stream/ev01/cam2", streamViewModel.StreamUrl);

            // The box whose tap has no parameter closes the stream page.
            Tap(Find<BoxView>(stream, b => b.GestureRecognizers.OfType<TapGestureRecognizer>().Any(t => t.CommandParameter == null)));
            Assert.Same(page, WaitForPage<EventDetailsPage>());
        }

        [Fact]
        public void J21_without_stored_addresses_the_stream_page_closes_itself()
        {
            var (page, viewModel) = OpenDetails("Beethoven Symphonies");
            Assert.False(viewModel.LiveStreamEnabled);

            // The page closes itself quickly, so it is caught through the PageShown event rather
            // than by waiting for it to be the shown page.
            var shown = new System.Collections.Generic.List<Page>();
            void Record(Page shownPage) => shown.Add(shownPage);
            Phone.PageShown += Record;
            try
            {
                Phone.Invoke(() => viewModel.OpenStreamCommand.Execute(null));

                WaitFor(() => shown.OfType<LiveStreamPage>().Any());
                Assert.Same(page, WaitForPage<EventDetailsPage>());
            }
            finally
            {
                // The handler is removed in finally so that it does not keep recording in later
                // tests.
                Phone.PageShown -= Record;
            }
        }
    }
}
