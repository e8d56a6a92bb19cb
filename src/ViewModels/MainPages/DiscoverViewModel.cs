/*
 * Backs the discover screen by fetching events near the device from the network manager and
 * exposing them through Events, with commands for refresh, paging, search, event details and the
 * live stream. On the first InitializeAsync call it asks for location permission, then LoadData
 * resolves a location, fetches a batch and passes it to RefreshUI, which either replaces or
 * appends to Events. RefreshData, LoadMore and OnSearchCommand share the paging offset
 * _skipPosition and the _searchMode flag. Refresh and a blank search reset the offset to 0, while
 * LoadMore advances it by 10 and appends. Failures are recorded with Crashes.TrackError, and most
 * are shown to the user by sending a "SHOW_NOTIFICATION" message.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AldaVan.Onstage.Core.Dtos;
using AldaVan.Onstage.Core.Exceptions;
using AldaVan.Onstage.Core.Services.DeviceLocation;
using AldaVan.Onstage.Core.Services.DevicePermission;
using AldaVan.Onstage.Core.Services.Dialog;
using AldaVan.Onstage.Core.Services.Navigation;
using AldaVan.Onstage.Core.Services.Network;
using AldaVan.Onstage.Core.Services.Settings;
using AldaVan.Onstage.Core.Services.Storage;
using AldaVan.Onstage.Core.Services.Translation;
using AldaVan.Onstage.Core.ViewModels.Discover;
using AldaVan.Onstage.Resources;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using MvvmHelpers;
using Xamarin.Essentials;
using Xamarin.Forms;
using static Xamarin.Essentials.Permissions;

namespace AldaVan.Onstage.Core.ViewModels.MainPages
{
    public class DiscoverViewModel : BaseViewModel, INavigableObject
    {
        private readonly ILocationService _locationService;
        private readonly IDialogService _dialogService;
        private readonly IStorageService _storageService;
        private readonly ITranslationService _translationService;
        private readonly INetworkManager _networkManager;
        private readonly ISettingsService _settingsService;
        private bool _liveStreamEnabled;
        /// <summary>
        /// Offset passed as skip to DiscoverEventsAsync. RefreshData and a blank search reset it to
        /// 0, and each LoadMore adds 10 before requesting, so successive calls ask for 10, 20, 30.
        /// </summary>
        private int _skipPosition;
        /// <summary>
        /// True while Events holds search results. LoadMore's can-execute predicate reads it, and
        /// RefreshData, a blank query or an empty search result clear it.
        /// </summary>
        private bool _searchMode;
        private string _searchText;

        private ICommand _listItemClickedCommand;
        private ICommand _refreshCommand;
        private ICommand _showStreamCommand;
        private ICommand _loadMoreCommand;
        private ICommand _searchCommand;

        /// <summary>
        /// Set from storage on every InitializeAsync call and not written elsewhere in this class.
        /// </summary>
        public bool LiveStreamEnabled
        {
            get => _liveStreamEnabled;
            set => SetProperty(ref _liveStreamEnabled, value);
        }

        public string SearchText
        {
            get => _searchText;
            set => SetProperty(ref _searchText, value);
        }

        /// <summary>
        /// Loads with forceRefresh and search results replace its contents, while LoadMore appends
        /// to it.
        /// </summary>
        public ObservableRangeCollection<DiscoverEventViewModel> Events { get; } =
            new ObservableRangeCollection<DiscoverEventViewModel>();

        public ObservableRangeCollection<string> AutocompleteData { get; } = new ObservableRangeCollection<string>();

        /// <summary>
        /// Each command is created on first access and reused afterwards. The tapped item supplies
        /// the ClientId and EventId used to fetch details.
        /// </summary>
        public ICommand ListItemClickedCommand
            => _listItemClickedCommand ??= new Command<DiscoverEventViewModel>(async @event => await ShowDetails(@event));

        public ICommand RefreshCommand
            => _refreshCommand ??= new Command(async () => await RefreshData());

        public ICommand ShowStreamCommand
            => _showStreamCommand ??= new Command(async () => await ShowStream());

        /// <summary>
        /// The predicate returns false while search results are showing. LoadMore itself starts its
        /// load without awaiting it.
        /// </summary>
        public ICommand LoadMoreCommand
            => _loadMoreCommand ??= new Command(LoadMore, () => !_searchMode);

        /// <summary>
        /// The query arrives as the command parameter, and the SearchText property is not read
        /// here.
        /// </summary>
        public ICommand SearchCommand
            => _searchCommand ??= new Command<string>(async (searchText) => await OnSearchCommand(searchText));

        public DiscoverViewModel(INavigationService navigationService, ILocationService locationService,
            IDialogService dialogService, IStorageService storageService, ITranslationService translationService,
            INetworkManager networkManager, ISettingsService settingsService) : base(navigationService)
        {
            _locationService = locationService;
            _dialogService = dialogService;
            _storageService = storageService;
            _translationService = translationService;
            _networkManager = networkManager;
            _settingsService = settingsService;
        }

        /// <summary>
        /// Services come from DependencyService, except the network manager, which is the
        /// NetworkManager.Instance singleton.
        /// </summary>
        public DiscoverViewModel()
            : this(
                DependencyService.Resolve<INavigationService>(),
                DependencyService.Resolve<ILocationService>(),
                DependencyService.Resolve<IDialogService>(),
                DependencyService.Resolve<IStorageService>(),
                DependencyService.Resolve<ITranslationService>(),
                NetworkManager.Instance,
                DependencyService.Resolve<ISettingsService>())
        {
        }

        /// <summary>
        /// The analytics event is tracked on every call. The permission prompt and first load run
        /// only while IsInitialLoad is true, and it is cleared before any await, so a second call
        /// during loading skips them. Favorite flags and LiveStreamEnabled are refreshed on every
        /// call.
        /// </summary>
        public override async Task InitializeAsync(object parameter = null)
        {
            Analytics.TrackEvent("ENTER_DISCOVER_SCREEN");
            if (IsInitialLoad)
            {
                IsInitialLoad = false;
                IsBusy = true;
                
                // The permission prompt runs on the main thread and is awaited, so LoadData below
                // starts only after the user has answered. A failure, such as location services
                // being off, is reported and LoadData still runs.
                await Device.InvokeOnMainThreadAsync(async () =>
                {
                    try
                    {
                        var status = await DependencyService
                            .Resolve<IPermissionService>()
                            .CheckAndRequestPermissionAsync(new LocationWhenInUse());

                        // A position is requested only when permission is granted, with medium
                        // accuracy and a one-minute timeout. Its result is discarded here because
                        // LoadData asks _locationService for the location itself.
                        if (status == PermissionStatus.Granted)
                        {
                            await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Medium, TimeSpan.FromMinutes(1))).ConfigureAwait(false);
                        }
                    }
                    catch (Exception ex)
                    {
                        Crashes.TrackError(ex, new Dictionary<string, string> { {"DiscoverViewModel", ex.Message} });
                    }
                });
                
                // forceRefresh true with offset 0 makes the first batch replace whatever Events
                // holds. LoadData also clears IsBusy in its finally block.
                await LoadData(true, 0);
                IsBusy = false;
            }

            // Runs on every call, including later visits, and re-queries the saved state of each
            // listed event.
            RefreshFavoritedIndicators();

            LiveStreamEnabled = _storageService.GetValue<bool>("connectedToSSIDKey");
            await base.InitializeAsync(parameter).ConfigureAwait(false);
        }

        /// <summary>
        /// Fetches one batch at the given offset and hands it to RefreshUI, which replaces Events
        /// when forceRefresh is set and appends otherwise. A null or empty result leaves Events
        /// untouched. Each failure path records the error and most set errorMessage, and the
        /// finally block sends that text and clears IsBusy, so callers need not reset it.
        /// </summary>
        private async Task LoadData(bool forceRefresh = false, int skip = 0)
        {
            var watch = new Stopwatch();
            var location = new Location(0, 0);

            var errorMessage = string.Empty;
            try
            {

                watch.Start();
                location = await _locationService.GetCurrentOrLastLocationAsync();
                watch.Stop();
                // A null location sets the notification text, and events are then requested at 0,0
                // so the screen is not left empty.
                if (location == null)
                {
                    errorMessage = Translations.MissingLocationPermissions;
                    location = new Location(0, 0);
                }

                watch.Restart();
                var result = await _networkManager
                    .DiscoverEventsAsync(location.Latitude, location.Longitude, skip, forceRefresh);
                watch.Stop();
                if (result != null && result.Any())
                {
                    RefreshUI(result, forceRefresh);
                }
            }
            catch (FeatureNotSupportedException fnsEx)
            {
                // Location is unavailable on this device, so the request is retried at 0,0 with
                // the same offset and refresh mode, and LocationNotSupportedInDevice is queued for
                // the notification.
                Crashes.TrackError(fnsEx, new Dictionary<string, string>
                {
                    {"DiscoverViewModel", fnsEx.Message},
                });
                errorMessage = Translations.LocationNotSupportedInDevice;
                var resultOnFeatureNotSupportedException = await _networkManager
                    .DiscoverEventsAsync(0, 0, skip, forceRefresh);
                if (resultOnFeatureNotSupportedException != null && resultOnFeatureNotSupportedException.Any())
                {
                    RefreshUI(resultOnFeatureNotSupportedException, forceRefresh);
                }
            }
            catch (FeatureNotEnabledException fneEx)
            {

                // Handled the same way as the unsupported case, with the same message text.
                Crashes.TrackError(fneEx, new Dictionary<string, string>
                {
                    {"DiscoverViewModel", fneEx.Message},
                });
                errorMessage = Translations.LocationNotSupportedInDevice;
                var resultOnFeatureNotEnabledException = await _networkManager
                    .DiscoverEventsAsync(0, 0, skip, forceRefresh);
                if (resultOnFeatureNotEnabledException != null && resultOnFeatureNotEnabledException.Any())
                {
                    RefreshUI(resultOnFeatureNotEnabledException, forceRefresh);
                }
            }
            catch (PermissionException pEx)
            {
                // No notification text is set here. When the 0,0 retry yields nothing, the method
                // returns early, so the settings prompt appears only after events were shown.
                // Confirming opens the app settings through _settingsService.
                Crashes.TrackError(pEx, new Dictionary<string, string>
                {
                    {"DiscoverViewModel", pEx.Message},
                });
                var resultOnPermissionException = await _networkManager
                    .DiscoverEventsAsync(0, 0, skip, forceRefresh);

                if (resultOnPermissionException == null || !resultOnPermissionException.Any())
                    return;

                RefreshUI(resultOnPermissionException, forceRefresh);
                var goToAppSettings = await _dialogService.DisplayConfirmationAlertAsync(
                    Translations.Info, 
                    Translations.EnableLocationPermissions, 
                    Translations.GoToAppSettings, 
                    Translations.Abort);
                
                if (goToAppSettings)
                    _settingsService.OpenAppSettings();
            }
            catch (AppException aex) when (aex.Code == ExceptionCode.UNABLE_TO_ACCESS_NETWORK)
            {
                // Only an AppException with the network code is caught here; any other
                // AppException goes to the general handler below. Device details are attached to
                // the report.
                Crashes.TrackError(aex, new Dictionary<string, string>
                {
                    {"DiscoverViewModel", aex.Message},
                    {"Manufacturer", DeviceInfo.Manufacturer},
                    {"Model", DeviceInfo.Model},
                    {"Platform", DeviceInfo.Platform.ToString()},
                    {"Version", DeviceInfo.VersionString},
                });
                errorMessage = Translations.UnableToDownloadNoInternet;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string>
                {
                    {"DiscoverViewModel", ex.Message},
                    {"Manufacturer", DeviceInfo.Manufacturer},
                    {"Model", DeviceInfo.Model},
                    {"Platform", DeviceInfo.Platform.ToString()},
                    {"Version", DeviceInfo.VersionString},
                });
                errorMessage = Translations.UnknownError;
            }
            finally
            {
                // Runs on every path, including the early return after the permission retry.
                if (!string.IsNullOrWhiteSpace(errorMessage))
                    MessagingCenter.Instance.Send(this, "SHOW_NOTIFICATION", errorMessage);

                IsBusy = false;
            }
        }

        /// <summary>
        /// Turns each DTO into a DiscoverEventViewModel and marks whether _translationService
        /// treats its LocalLanguageCode as local. The Select is lazy, so the conversion happens
        /// when Events consumes the sequence. For example, a refresh with 10 items replaces the
        /// list with those 10, and a later page of 10 appended makes 20.
        /// </summary>
        private void RefreshUI(IEnumerable<DiscoverEventDto> data, bool forceRefresh = false)
        {
            var viewModels = data.Select(@event =>
            {
                var isLocal = _translationService.IsLocalLanguage(@event.LocalLanguageCode);
                return DiscoverEventViewModel.ToModel(@event, isLocal);
            });

            if (forceRefresh) Events.ReplaceRange(viewModels);
            else Events.AddRange(viewModels, NotifyCollectionChangedAction.Add);
        }

        /// <summary>
        /// A null details result is treated as a failed download and shows the no-internet alert. A
        /// non-null result becomes the navigation parameter for EventDetailsViewModel.
        /// </summary>
        private async Task ShowDetails(DiscoverEventViewModel discoverEvent)
        {
            IsBusy = true;
            // A failure is reported here, so it does not escape the command and IsBusy is cleared.
            try
            {
                var data = await _networkManager.GetEventDetailsAsync(discoverEvent.ClientId, discoverEvent.EventId);
                if (data != null)
                {
                    await NavigationService.NavigateToAsync<EventDetailsViewModel>(data);
                }
                else
                {
                    await _dialogService.DisplayErrorAlertAsync(Translations.UnableToDownloadNoInternet);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { {"DiscoverViewModel", ex.Message} });
            }

            IsBusy = false;
        }

        /// <summary>
        /// Leaves search mode, clears the bound search text and restarts paging at 0 before a
        /// replacing load. The favorite flags are then re-queried for the new items. IsBusy is not
        /// set here but is cleared by LoadData.
        /// </summary>
        private async Task RefreshData()
        {
            _searchMode = false;
            SearchText = string.Empty;
            _skipPosition = 0;
            await LoadData(true);
            RefreshFavoritedIndicators();
        }

        /// <summary>
        /// ToList takes a snapshot, so later changes to Events do not disturb the loop. Each item
        /// gets its own thread-pool task that sets IsStored when IsSavedAsync completes. The tasks
        /// are not awaited, so the method returns before any flag changes, and the updates can
        /// finish in any order.
        /// </summary>
        private void RefreshFavoritedIndicators()
        {
            Events.ToList().ForEach(e =>
            {
                Task.Run(async () => e.IsStored = await _storageService.IsSavedAsync(e));
            });
        }

        private async Task ShowStream()
        {
            await NavigationService.NavigateToModalAsync<LiveStreamViewModel>();
        }

        /// <summary>
        /// The offset is advanced before the request, so after an initial load at 0 the first call
        /// asks for skip 10. The main-thread task is not awaited, so the command returns at once,
        /// and overlapping invocations each add 10.
        /// </summary>
        private void LoadMore()
        {
            _skipPosition += 10;
            Device.InvokeOnMainThreadAsync(async () =>
            {
                IsBusy = true;

                // forceRefresh false makes RefreshUI append this page below the events already
                // shown.
                await LoadData(false, _skipPosition);
                IsBusy = false;
            });
        }

        /// <summary>
        /// A non-blank query sets search mode, which turns LoadMore's predicate false, and replaces
        /// Events with the matches. The paging offset is left as it was.
        /// </summary>
        private async Task OnSearchCommand(string searchText)
        {
            // A blank query leaves search mode and reloads nearby events from offset 0, where the
            // next load more continues.
            if (string.IsNullOrWhiteSpace(searchText))
            {
                _searchMode = false;
                _skipPosition = 0;
                await LoadData(true);
                return;
            }

            _searchMode = true;
            var errorMessage = string.Empty;

            IsBusy = true;

            try
            {
                var result = await _networkManager.SearchEvents(searchText);
                // With no matches, search mode is cleared and NoContent is sent as a notification,
                // while Events keeps its previous contents. The return still runs the finally
                // block.
                if (result == null || !result.Any())
                {
                    _searchMode = false;
                    errorMessage = Translations.NoContent;
                    return;
                }

                // true replaces the list instead of appending the matches.
                RefreshUI(result, true);
            }
            catch (AppException ex) when (ex.Code == ExceptionCode.UNABLE_TO_ACCESS_NETWORK)
            {
                Crashes.TrackError(ex, new Dictionary<string, string>
                {
                    {"DiscoverViewModel", ex.Message},
                    {"Manufacturer", DeviceInfo.Manufacturer},
                    {"Model", DeviceInfo.Model},
                    {"Platform", DeviceInfo.Platform.ToString()},
                    {"Version", DeviceInfo.VersionString},
                });
                errorMessage = Translations.UnableToDownloadNoInternet;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string>
                {
                    {"DiscoverViewModel", ex.Message},
                    {"Manufacturer", DeviceInfo.Manufacturer},
                    {"Model", DeviceInfo.Model},
                    {"Platform", DeviceInfo.Platform.ToString()},
                    {"Version", DeviceInfo.VersionString},
                });
                errorMessage = Translations.UnknownError;
            }
            finally
            {
                IsBusy = false;

                if (!string.IsNullOrWhiteSpace(errorMessage))
                    MessagingCenter.Instance.Send(this, "SHOW_NOTIFICATION", errorMessage);
            }
        }
    }
}
