/*
 * Drives the event details screen. InitializeAsync takes an EventDto once and chooses either local
 * or English text. It turns the event's lists into child view models, gives each section a
 * visibility flag, and reads its contact links, stream data and stored rating. Each command is
 * built on first access and then cached. The commands act on the state that initialization set,
 * such as EventModel, Title, Location and the URLs. Outside actions go through the injected
 * services or Xamarin.Essentials: maps, browser, mail, share sheet, calendar and Preferences.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AldaVan.Onstage.Core.Dtos;
using AldaVan.Onstage.Core.Exceptions;
using AldaVan.Onstage.Core.Helpers;
using AldaVan.Onstage.Core.Services.CalendarEvent;
using AldaVan.Onstage.Core.Services.DeviceLocation;
using AldaVan.Onstage.Core.Services.DevicePermission;
using AldaVan.Onstage.Core.Services.Navigation;
using AldaVan.Onstage.Core.Services.Storage;
using AldaVan.Onstage.Core.Services.Translation;
using AldaVan.Onstage.Core.Services.WebBrowser;
using AldaVan.Onstage.Core.Services.Wifi;
using AldaVan.Onstage.Core.ViewModels.Details;
using AldaVan.Onstage.Resources;
using FFImageLoading.Forms;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Plugin.Calendars.Abstractions;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace AldaVan.Onstage.Core.ViewModels.MainPages
{
    /// <summary>
    /// Every bindable property below stores its value through the base SetProperty. The URL setters
    /// also update their matching visibility flag.
    /// </summary>
    public class EventDetailsViewModel : FavoriteViewModel, IInitializableObject, INavigableObject
    {
        private readonly ICalendarService _calendarService;
        private readonly INavigationService _navigationService;
        private readonly IWebBrowserService _browserService;
        private readonly IWifiService _wifiService;
        private readonly IStorageService _storageService;
        private readonly IPermissionService _permissionService;
        private readonly ILocationService _locationService;

        private ICommand _openInNavigationCommand;
        private ICommand _openInBrowserCommand;
        private ICommand _sendEmailCommand;
        private ICommand _shareEventCommand;
        private ICommand _buyTicketCommand;
        private ICommand _addEventToCalendarCommand;
        private ICommand _showPlaceEventsCommand;
        private ICommand _openStreamCommand;
        private ICommand _rateEventCommand;

        private string _city;
        private string _country;
        private string _place;
        private string _buyTicketUrl;
        private string _email;
        private string _questionnaireUrl;
        private string _facebookUrl;
        private string _instagramUrl;

        private double _rating;

        private bool _liveStreamEnabled;

        private bool _isArtistSectionVisible;
        private bool _isComposersSectionVisible;
        private bool _isPlanSectionVisible;
        private bool _isNotesSectionVisible;
        private bool _isSponsorsSectionVisible;

        private bool _isBuyTicketVisible;
        private bool _isEmailSectionVisible;
        private bool _isOrganizersSectionVisible;
        private bool _isQuestionnaireVisible;
        private bool _isFacebookIconVisible;
        private bool _isInstagramIconVisible;

        /// <summary>
        /// Each list starts as an empty sequence, so a view bound before InitializeAsync reads no
        /// items instead of a null.
        /// </summary>
        private IEnumerable<ArtistDetailViewModel> _artists = Enumerable.Empty<ArtistDetailViewModel>();
        private IEnumerable<ComposerDetailViewModel> _composers = Enumerable.Empty<ComposerDetailViewModel>();
        private IEnumerable<WorkDetailViewModel> _eventPlan = Enumerable.Empty<WorkDetailViewModel>();
        private IEnumerable<NoteViewModel> _notes = Enumerable.Empty<NoteViewModel>();
        private IEnumerable<SponsorViewModel> _sponsors = Enumerable.Empty<SponsorViewModel>();
        private IEnumerable<OrganizerViewModel> _organizers = Enumerable.Empty<OrganizerViewModel>();

        private HtmlWebViewSource htmlContent;
        private readonly ITranslationService _translationService;

        public EventDetailsViewModel(ITranslationService translationService, ICalendarService calendarService,
            IWebBrowserService browserService, INavigationService navigationService, IWifiService wifiService,
            IStorageService storageService, IPermissionService permissionService, ILocationService locationService)
        {
            _translationService = translationService;
            _calendarService = calendarService;
            _browserService = browserService;
            _navigationService = navigationService;
            _wifiService = wifiService;
            _storageService = storageService;
            _permissionService = permissionService;
            _locationService = locationService;
        }

        /// <summary>
        /// Resolves each service from the Xamarin.Forms DependencyService and passes them to the
        /// main constructor in the same order.
        /// </summary>
        public EventDetailsViewModel(): this(
            DependencyService.Resolve<ITranslationService>(),
            DependencyService.Resolve<ICalendarService>(),
            DependencyService.Resolve<IWebBrowserService>(),
            DependencyService.Resolve<INavigationService>(),
            DependencyService.Resolve<IWifiService>(),
            DependencyService.Resolve<IStorageService>(),
            DependencyService.Resolve<IPermissionService>(),
            DependencyService.Resolve<ILocationService>())
        {
        }

        /// <summary>
        /// Built once and cached. The view must pass this view model as the command parameter,
        /// because the handler is static and reads Location and Place from that argument.
        /// </summary>
        public ICommand OpenInNavigationCommand => _openInNavigationCommand ??
                                                   (_openInNavigationCommand = new Command<EventDetailsViewModel>(
                                                       OpenInNavigation));

        public ICommand OpenInBrowserCommand =>
            _openInBrowserCommand ?? (_openInBrowserCommand = new Command<string>(async url => await OpenInBrowser(url)));

        public ICommand SendEmailCommand =>
            _sendEmailCommand ?? (_sendEmailCommand = new Command<string>(async email => await SendEmail(email)));

        /// <summary>
        /// The command parameter supplies the view model whose title goes into the shared text.
        /// </summary>
        public ICommand ShareEventCommand =>
            _shareEventCommand ?? (_shareEventCommand = new Command<EventDetailsViewModel>(async vm => await ShareInSocial(vm)));

        public ICommand BuyTicketCommand =>
            _buyTicketCommand ?? (_buyTicketCommand = new Command(async () => await BuyTicket()));

        public ICommand AddEventToCalendarCommand =>
            _addEventToCalendarCommand ?? (_addEventToCalendarCommand = new Command(async () => await AddToCalendar()));

        public ICommand ShowPlaceEventsCommand =>
            _showPlaceEventsCommand ?? (_showPlaceEventsCommand = new Command(async () => await ShowPlaceEvents()));

        public ICommand OpenStreamCommand =>
            _openStreamCommand ?? (_openStreamCommand = new Command(async()=>await ShowStream()));
        /// <summary>
        /// This handler, unlike the others, is synchronous. The view passes the chosen rating as a
        /// double.
        /// </summary>
        public ICommand RateEventCommand =>
            _rateEventCommand ?? (_rateEventCommand = new Command<double>((rating) => RateEvent(rating)));

        /// <summary>
        /// Null until InitializeAsync runs. BuyTicket and AddToCalendar read it directly.
        /// </summary>
        public EventDto EventModel { get; private set; }

        /// <summary>
        /// Holds the description after ContentHelper has turned it into HTML for the web view, in
        /// whichever language InitializeAsync chose.
        /// </summary>
        public HtmlWebViewSource HtmlContent
        {
            get => htmlContent;
            set => SetProperty(ref htmlContent, value);
        }

        public string City
        {
            get => _city;
            set => SetProperty(ref _city, value);
        }

        /// <summary>
        /// Only this class can set it, and InitializeAsync does so together with City and Place.
        /// </summary>
        public string Country
        {
            get => _country;
            private set => SetProperty(ref _country, value);
        }

        public string Place
        {
            get => _place;
            set => SetProperty(ref _place, value);
        }

        /// <summary>
        /// Setting the URL also sets IsBuyTicketVisible. A null, empty or whitespace value hides
        /// the button. QuestionnaireUrl, FacebookUrl and InstagramUrl follow the same pattern with
        /// their own flags.
        /// </summary>
        public string BuyTicketUrl
        {
            get => _buyTicketUrl;
            set
            {
                IsBuyTicketVisible = !string.IsNullOrWhiteSpace(value);
                SetProperty(ref _buyTicketUrl, value);
            }
        }

        public string Email
        {
            get => _email;
            set => SetProperty(ref _email, value);
        }

        public string QuestionnaireUrl
        {
            get => _questionnaireUrl;
            set
            {
                IsQuestionnaireSectionVisible = !string.IsNullOrWhiteSpace(value);
                SetProperty(ref _questionnaireUrl, value);
            }
        }

        public string FacebookUrl
        {
            get => _facebookUrl;
            set
            {
                IsFacebookIconVisible = !string.IsNullOrWhiteSpace(value);
                SetProperty(ref _facebookUrl, value);
            }
        }

        public string InstagramUrl
        {
            get => _instagramUrl;
            set
            {
                IsInstagramIconVisible = !string.IsNullOrWhiteSpace(value);
                SetProperty(ref _instagramUrl, value);
            }
        }

        public double Rating
        {
            get => _rating;
            set => SetProperty(ref _rating, value);
        }

        public bool LiveStreamEnabled
        {
            get => _liveStreamEnabled;
            set => SetProperty(ref _liveStreamEnabled, value);
        }
        #region Sections

        public IEnumerable<ArtistDetailViewModel> Artists
        {
            get => _artists;
            set => SetProperty(ref _artists, value);
        }

        public IEnumerable<ComposerDetailViewModel> Composers
        {
            get => _composers;
            set => SetProperty(ref _composers, value);
        }

        public IEnumerable<WorkDetailViewModel> EventPlan
        {
            get => _eventPlan;
            set => SetProperty(ref _eventPlan, value);
        }

        public IEnumerable<NoteViewModel> Notes
        {
            get => _notes;
            set => SetProperty(ref _notes, value);
        }

        public IEnumerable<SponsorViewModel> Sponsors
        {
            get => _sponsors;
            set => SetProperty(ref _sponsors, value);
        }

        public IEnumerable<OrganizerViewModel> Organizers
        {
            get => _organizers;
            set => SetProperty(ref _organizers, value);
        }

        /// <summary>
        /// InitializeAsync sets each section flag from whether that section's list has at least one
        /// item.
        /// </summary>
        public bool IsArtistSectionVisible
        {
            get => _isArtistSectionVisible;
            set => SetProperty(ref _isArtistSectionVisible, value);
        }

        public bool IsComposersSectionVisible
        {
            get => _isComposersSectionVisible;
            set => SetProperty(ref _isComposersSectionVisible, value);
        }

        public bool IsPlanSectionVisible
        {
            get => _isPlanSectionVisible;
            set => SetProperty(ref _isPlanSectionVisible, value);
        }

        public bool IsNotesSectionVisible
        {
            get => _isNotesSectionVisible;
            set => SetProperty(ref _isNotesSectionVisible, value);
        }

        public bool IsSponsorsSectionVisible
        {
            get => _isSponsorsSectionVisible;
            set => SetProperty(ref _isSponsorsSectionVisible, value);
        }

        public bool IsBuyTicketVisible
        {
            get => _isBuyTicketVisible;
            set => SetProperty(ref _isBuyTicketVisible, value);
        }

        public bool IsEmailSectionVisible
        {
            get => _isEmailSectionVisible;
            set => SetProperty(ref _isEmailSectionVisible, value);
        }

        public bool IsOrganizersSectionVisible
        {
            get => _isOrganizersSectionVisible;
            set => SetProperty(ref _isOrganizersSectionVisible, value);
        }

        public bool IsQuestionnaireSectionVisible
        {
            get => _isQuestionnaireVisible;
            set => SetProperty(ref _isQuestionnaireVisible, value);
        }

        public bool IsFacebookIconVisible
        {
            get => _isFacebookIconVisible;
            set => SetProperty(ref _isFacebookIconVisible, value);
        }

        public bool IsInstagramIconVisible
        {
            get => _isInstagramIconVisible;
            set => SetProperty(ref _isInstagramIconVisible, value);
        }
        #endregion
        /// <summary>
        /// Guards InitializeAsync so the event is loaded at most once per instance.
        /// </summary>
        private bool _isInitialized;

        public async Task InitializeAsync(object parameter = null)
        {

            // The flag is set before the parameter check. A call that throws therefore still marks
            // the instance as initialized, and every later call returns at once.
            if (_isInitialized)
            {
                return;
            }

            _isInitialized = true;

            // Any parameter that is not an EventDto, including null, throws here.
            EventModel = parameter as EventDto ??
                         throw new ArgumentNullException(nameof(parameter), "Parameter cannot be null.");
            
            Analytics.TrackEvent(
                "ENTER_EVENT_DETAILS_SCREEN",
                new Dictionary<string, string> {{ "eventTitle", EventModel.Title },
                    { "eventPlace", EventModel.Place },
                    { "eventDate", EventModel.EventDate.ToLongDateString() }});

            // A null language code becomes an empty string before it reaches the translation
            // service and the FromModel calls.
            var localLanguageCode = EventModel.Settings["localLanguageCode"] ?? string.Empty;
            // Local text is used when the translation service reports the event's language as
            // local, or when there is no English title. Otherwise title, description, place, city
            // and country all switch to their English fields together.
            if (_translationService.IsLocalLanguage(localLanguageCode) || String.IsNullOrWhiteSpace(EventModel.TitleEN))
            {
                Title = EventModel.Title;
                HtmlContent = new HtmlWebViewSource
                {
                    Html = ContentHelper.PrepareHTMLContent(EventModel.Description, "webView")
                };
                Place = EventModel.Place;
                City = EventModel.City;
                Country = EventModel.Country;
            }
            else
            {
                Title = EventModel.TitleEN;
                HtmlContent = new HtmlWebViewSource
                {
                    Html = ContentHelper.PrepareHTMLContent(EventModel.DescriptionEN, "webView")
                };
                Place = EventModel.PlaceEN;
                City = EventModel.CityEN;
                Country = EventModel.CountryEN;
            }

            // EventId and ClientId must be set before GetRating, which builds its Preferences key
            // from them. They are also set before IsSavedAsync receives this instance.
            EventId = EventModel.EventId;
            ClientId = EventModel.ClientId;
            IsStored = await StorageService.IsSavedAsync(this);
            Rating = GetRating();

            // Location always uses the local City and Country, whichever language was chosen, and
            // strips commas only from the country. For example, City "A" and Country "B, C" give
            // "A, B C".
            Location = EventModel.City + ", " + EventModel.Country.Replace(",", "",StringComparison.OrdinalIgnoreCase);
            Image = EventModel.Image;
            EventDate = EventModel.EventDate;
            IsPremium = EventModel.IsPremium;
            // Select is deferred, so FromModel runs again on every enumeration. That includes the
            // Any() check below and each pass the view makes.
            Artists =  EventModel.Artists.Select(a => ArtistDetailViewModel.FromModel(a, localLanguageCode));
            IsArtistSectionVisible = Artists.Any();

            Composers = EventModel.Composers.Select(a => ComposerDetailViewModel.FromModel(a, localLanguageCode));
            IsComposersSectionVisible = Composers.Any();

            // The plan and the notes both come from EventPlan. An entry shows in the plan only
            // with a non-blank title and in the notes only with non-blank notes, so one entry can
            // appear in both.
            EventPlan = EventModel.EventPlan.Where(ep => !string.IsNullOrWhiteSpace(ep.Title)).Select(ep => WorkDetailViewModel.FromModel(ep, localLanguageCode));
            IsPlanSectionVisible = EventPlan.Any();

            
            Notes = EventModel.EventPlan.Where(ep => !string.IsNullOrWhiteSpace(ep.Notes)).Select(ep => NoteViewModel.FromModel(ep, localLanguageCode));
            IsNotesSectionVisible = Notes.Any();

            Sponsors = EventModel.Sponsors.Select(s => SponsorViewModel.FromModel(s, localLanguageCode));
            IsSponsorsSectionVisible = Sponsors.Any();

            Organizers = EventModel.Organizers.Select(o => OrganizerViewModel.FromModel(o, localLanguageCode));
            IsOrganizersSectionVisible = Organizers.Any();

            // A missing value becomes an empty string, which hides the related button or section.
            BuyTicketUrl = EventModel?.Settings?["buyTicketUrl"] ?? string.Empty;
            IsBuyTicketVisible = !string.IsNullOrWhiteSpace(BuyTicketUrl);

            // Email has no setter logic, so the explicit assignment below is what sets its flag.
            Email = EventModel?.Settings?["email"] ?? string.Empty;
            IsEmailSectionVisible = !string.IsNullOrWhiteSpace(Email);

            QuestionnaireUrl = EventModel?.Settings?["questionnaire"] ?? string.Empty;
            IsQuestionnaireSectionVisible = !string.IsNullOrWhiteSpace(QuestionnaireUrl);

            FacebookUrl = EventModel?.Settings?["facebookUrl"] ?? string.Empty;
            IsFacebookIconVisible = !string.IsNullOrWhiteSpace(FacebookUrl);

            InstagramUrl = EventModel?.Settings?["instagramUrl"] ?? string.Empty;
            IsInstagramIconVisible = !string.IsNullOrWhiteSpace(InstagramUrl);

            // Streaming is turned on only on Wi-Fi with at least one stream URL. A null StreamUrls
            // makes the comparison false. When the condition fails, LiveStreamEnabled stays false
            // and nothing is written to storage.
            if (_wifiService.ConnectedToWifi() && EventModel.StreamUrls?.Count() > 0)
            {
                LiveStreamEnabled = true;
                // The connection flag and the URL list are stored under fixed keys in the storage
                // service.
                await _storageService.StoreValueAsync("connectedToSSIDKey", true);
                await _storageService.StoreValueAsync("streamUrlsKey", EventModel.StreamUrls);
            }
        }

        /// <summary>
        /// Needs both Location and Place, and silently does nothing if either is blank.
        /// </summary>
        private static async void OpenInNavigation(EventDetailsViewModel viewModel)
        {
            if (string.IsNullOrWhiteSpace(viewModel.Location) || string.IsNullOrWhiteSpace(viewModel.Place))
            {
                return;
            }

            // The destination is "Location, Place", URL-encoded. For example, Location "A, B" and
            // Place "Hall" become "A%2C+B%2C+Hall".
            var coordinates = WebUtility.UrlEncode(viewModel.Location + ", " + viewModel.Place);
            // Android and iOS build the same Google Maps directions URL. Any other platform gets
            // an empty string, and nothing is launched.
            var mapsApiUrl = Device.RuntimePlatform switch
            {
                Device.Android => $"https://www.google.com/maps/dir/?api=1&destination={coordinates}",
                Device.iOS => $"https://www.google.com/maps/dir/?api=1&destination={coordinates}",
                _ => string.Empty
            };

            if (!string.IsNullOrWhiteSpace(mapsApiUrl))
            {
                var uri = new Uri(mapsApiUrl);
                await Launcher.OpenAsync(uri);
            }
        }


        /// <summary>
        /// Records the share in analytics, then opens the platform share sheet with a fixed
        /// sentence and a store link.
        /// </summary>
        private async Task ShareInSocial(EventDetailsViewModel viewModel)
        {
            Analytics.TrackEvent("EVENT_SHARED", new Dictionary<string, string> {{ "title", Title }});

            // The sentence uses the Title of the view model passed in, while the analytics entry
            // above uses this instance's Title.
            var title = $"I am attending {viewModel.Title} using ONSTAGE mobile app";

            var request = new ShareTextRequest
            {
                Subject = title,
                Title = title,
                Text = title,
                Uri = Device.RuntimePlatform == Device.Android
                    ? "https://play.google.com/store/apps/details?id=pl.galsalor.asc.onstage"
                    : "https://itunes.apple.com/pl/app/onstage/id1305877546?mt=8"
            };
            await Share.RequestAsync(request);
        }

        /// <summary>
        /// Asks for confirmation before leaving the app. Declining leaves only the analytics entry
        /// behind.
        /// </summary>
        private async Task BuyTicket()
        {
            Analytics.TrackEvent("BUY_TICKET", new Dictionary<string, string> {{ "eventTitle", EventModel.Title }, { "buyTicketUrl", BuyTicketUrl }});

            var goToOrganizerSite = await DialogService.DisplayConfirmationAlertAsync(
                                        Translations.BuyTicket, Translations.GoToOrganizerSiteToBuyTicket);

            if (goToOrganizerSite)
            {
                // BuyTicketUrl is not checked here, because OpenInBrowser ignores a blank URL.
                await OpenInBrowser(BuyTicketUrl);
            }
        }

        /// <summary>
        /// The analytics entry is sent even for a blank URL, which then does nothing else.
        /// </summary>
        private async Task OpenInBrowser(string url)
        {
            Analytics.TrackEvent("BROWSER_OPENED", new Dictionary<string, string> {{ "title", Title }, { "url", url }});

            if (!string.IsNullOrWhiteSpace(url))
            {
                try
                {
                    // Returning after success skips the error dialog. Only an AppException reaches
                    // that dialog; other exception types leave the method.
                    await _browserService.OpenInBrowser(url);
                    return;
                }
                catch (AppException)
                {
                    // Treated as a failure
                }

                await DialogService.DisplayErrorAlertAsync(Translations.CannotOpenLink);
            }
        }

        /// <summary>
        /// A blank address does nothing beyond the analytics entry.
        /// </summary>
        private async Task SendEmail(string email)
        {
            Analytics.TrackEvent("BROWSER_OPENED", new Dictionary<string, string> {{ "title", Title }, { "email", email }});

            if (!string.IsNullOrWhiteSpace(email))
            {
                try
                {
                    // The subject is the screen title and the body is empty plain text.
                    await Xamarin.Essentials.Email.ComposeAsync(new EmailMessage()
                    {
                        To = new List<string> {email},
                        Subject = Title,
                        Body = string.Empty,
                        BodyFormat = EmailBodyFormat.PlainText
                    });
                }
                catch (Exception ex)
                {
                    // Any failure to open the composer is sent to crash tracking and then shown
                    // with the same message used for links.
                    Crashes.TrackError(ex);

                    await DialogService.DisplayErrorAlertAsync(Translations.CannotOpenLink);
                }
            }
        }

        /// <summary>
        /// The steps are: check calendar read and write permissions, list the calendars, let the
        /// user choose one by name, then add the event and confirm.
        /// </summary>
        private async Task AddToCalendar()
        {
            try
            {
                var hasPermissions = await _permissionService.CheckAndRequestPermissionsAsync<Xamarin.Essentials.Permissions.BasePermission>(
                        new Xamarin.Essentials.Permissions.CalendarRead(),
                        new Xamarin.Essentials.Permissions.CalendarWrite())
                    ;
                if (!hasPermissions)
                {
                    // Thrown so that the dedicated catch below shows the permissions message
                    // instead of the generic one.
                    throw new UnauthorizedAccessException();
                }
                var calendars = await _calendarService.GetCalendarsAsync();
                // With no calendars, the user is told so and no action sheet is shown.
                if (!calendars.Any())
                {
                    await DialogService.DisplayErrorAlertAsync(Translations.NoCalendarsAvailable);
                    return;
                }
                var calendarNames = calendars.Select(c => c.Name).ToArray();

                var chosenCalendarName = await Application.Current.MainPage.DisplayActionSheet(
                    Translations.AddToCalendar,
                    Translations.Cancel, null, calendarNames);

                // Null, blank or the cancel text all count as no choice, and the method ends
                // without a message.
                if (string.IsNullOrWhiteSpace(chosenCalendarName) || chosenCalendarName == Translations.Cancel)
                {
                    return;
                }

                // The match is by name. If two calendars share the chosen name, SingleOrDefault
                // throws InvalidOperationException, and the generic catch shows its message.
                var chosenCalendar = calendars.SingleOrDefault(c => c.Name == chosenCalendarName);
                await _calendarService.AddEventToCalendarAsync(EventModel, chosenCalendar);

                await DialogService.DisplayInfoAlertAsync(Translations.EventAddedToCalendar);
            }
            catch (UnauthorizedAccessException)
            {
                await DialogService.DisplayErrorAlertAsync(Translations.MissingCalendarPermissions);
            }
            catch (Exception exception)
            {
                // Any other failure shows the exception's own message rather than a translated
                // one.
                await DialogService.DisplayErrorAlertAsync(exception.Message);
            }
        }

        /// <summary>
        /// Opens a modal list of events at this event's place.
        /// </summary>
        private async Task ShowPlaceEvents()
        {
            // Only Location is checked, yet Place is the value passed to the next screen.
            if (string.IsNullOrWhiteSpace(Location))
            {
                return;
            }

            // A failed load, e.g. offline, is reported and opens nothing; it does not escape the
            // command.
            try
            {
                // The target is loaded before navigation, so NavigateToModalAsync receives an
                // instance that already holds its events.
                var eventsAtPlaceViewModel = new EventsAtPlaceViewModel();
                await eventsAtPlaceViewModel.InitializeAsync(Place);
                await _navigationService.NavigateToModalAsync<EventsAtPlaceViewModel>(eventsAtPlaceViewModel);
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
            }
        }

        private async Task ShowStream()
        {
            // Opens the stream screen with no parameter. It does not check LiveStreamEnabled
            // itself.
            await _navigationService.NavigateToModalAsync<LiveStreamViewModel>();
        }
        /// <summary>
        /// Client "c1" and event "e7" give "rating_c1_e7". Null ids concatenate as empty text, so
        /// two null ids give "rating__".
        /// </summary>
        private static string GetRatingKey(String clientId , String eventId)
        {
            return "rating_" + clientId + "_" + eventId;
        }
        private double GetRating()
        {
            // Returns 0.0 when no rating has been stored for this client and event.
            return Preferences.Get(GetRatingKey(ClientId , EventId), 0.0);
        }
        /// <summary>
        /// Writes only to Preferences. The Rating property is not updated here, and this instance
        /// reads the value back only in InitializeAsync through GetRating.
        /// </summary>
        private void RateEvent(double rating)
        {
            Preferences.Set(GetRatingKey(ClientId, EventId), rating);
        }
    }
}
