/*
 * Loads the user's favorite events from the storage service into a bindable list, reloads that
 * list on pull-to-refresh and opens an event's details when a list item is tapped. Initial loading
 * and refreshing both go through LoadData, which replaces FavoriteEvents in one assignment. The
 * busy and visible flags are set around the initial load, and IsRefreshing is set around a
 * refresh. A tap asks the NetworkManager singleton for the event's details and navigates to
 * EventDetailsViewModel only when a non-null result comes back.
 */
using System;
using AldaVan.Onstage.Core.ViewModels.Details;
using Microsoft.AppCenter.Analytics;
using Xamarin.Forms;


namespace AldaVan.Onstage.Core.ViewModels.MainPages
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Dtos;
    using Helpers;
    using Services.Navigation;
    using Services.Network;
    using Services.Storage;
    using Xamarin.Forms;

    public class FavoritesViewModel : BaseViewModel
    {
        /// <summary>
        /// Source of the favorites list, set once by whichever constructor runs.
        /// </summary>
        private readonly IStorageService _storageService;
        private bool _isRefreshing;
        private IEnumerable<FavoriteViewModel> _favoriteEvents;
        private ICommand _listItemClickedCommand;
        private ICommand _refreshCommand;

        public bool IsRefreshing
        {
            get => _isRefreshing;
            set => SetProperty(ref _isRefreshing, value);
        }

        public IEnumerable<FavoriteViewModel> FavoriteEvents
        {
            get => _favoriteEvents;
            set => SetProperty(ref _favoriteEvents, value);
        }

        /// <summary>
        /// Created on the first get and cached, so bindings share one instance; every tap passes
        /// true for forceRefresh.
        /// </summary>
        public ICommand ListItemClickedCommand => _listItemClickedCommand ??
                                                  (_listItemClickedCommand =
                                                      new Command<FavoriteViewModel>(async (discoverEvent) =>
                                                          await ShowDetails(discoverEvent, true)));

        /// <summary>
        /// Also created lazily and cached; each execution runs a full reload through RefreshData.
        /// </summary>
        public ICommand RefreshCommand => _refreshCommand ??
                                          (_refreshCommand =
                                              new Command(async () => await RefreshData()));


        public FavoritesViewModel(INavigationService navigationService, IStorageService storageService) : base(
            navigationService)
        {
            _storageService = storageService;
        }

        /// <summary>
        /// Lets the view model be created without arguments; both dependencies are then resolved
        /// through DependencyService.
        /// </summary>
        public FavoritesViewModel() : base(DependencyService.Resolve<INavigationService>())
        {
            _storageService = DependencyService.Resolve<IStorageService>();
        }


        public override async Task InitializeAsync(object parameter)
        {
            try
            {
                Analytics.TrackEvent("ENTER_FAVORITES_SCREEN");

                // Content stays hidden while loading, so the list is not shown before
                // FavoriteEvents is set.
                IsBusy = true;
                IsVisible = false;

                await LoadData();


                // Reached only after LoadData returns without throwing.
                IsInitialLoad = false;
                IsBusy = false;
                IsVisible = true;
                // Base initialization runs last, after the data and flags are in place.
                await base.InitializeAsync(parameter);
            }
            catch (Exception exception)
            {
                // Reported and not rethrown: the caller is the page's OnAppearing, an async void.
                AsyncErrorHandler.HandleException(exception);
            }
        }

        private async Task ShowDetails(FavoriteViewModel @event, bool forceRefresh = false)
        {
            try
            {
                var eventDto = await NetworkManager.Instance.GetEventDetailsAsync(@event.ClientId,
                    @event.EventId, forceRefresh);
                // When no details come back, no navigation happens and the user stays on the list.
                if (eventDto is not null)
                {
                    await NavigationService.NavigateToAsync<EventDetailsViewModel>(eventDto);
                }
            }
            catch (Exception exception)
            {
                // Reported and not rethrown: the caller is the command's fire-and-forget lambda.
                AsyncErrorHandler.HandleException(exception);
            }
        }

        private async Task LoadData()
        {
            try
            {
                // The whole sequence is replaced, so bindings see one property change instead of
                // item-by-item updates.
                FavoriteEvents = await _storageService.GetAllAsync();
            }
            catch (Exception exception)
            {
                AsyncErrorHandler.HandleException(exception);

                // Rethrown after reporting so that the caller's own catch block also runs.
                throw;
            }
        }

        private async Task RefreshData()
        {
            try
            {
                // Raised for the duration of the reload so a bound refresh indicator stays active
                // until LoadData finishes.
                IsRefreshing = true;
                await LoadData();
                IsRefreshing = false;
            }
            catch (Exception exception)
            {
                AsyncErrorHandler.HandleException(exception);

                throw;
            }
        }
    }
}
