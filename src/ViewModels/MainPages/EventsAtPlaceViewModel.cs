/*
 * Shows the events held at one place, given by name as the navigation parameter. InitializeAsync
 * stores that name in Place and loads the list. The list is fetched from NetworkManager, each
 * result is turned into a DiscoverEventViewModel with a local-language flag, and the results fill
 * Events in date order. Commands bound by the view reload the list, open an event's details or
 * close the modal page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AldaVan.Onstage.Core.Dtos;
using AldaVan.Onstage.Core.Helpers;
using AldaVan.Onstage.Core.Services.Dialog;
using AldaVan.Onstage.Core.Services.Network;
using AldaVan.Onstage.Core.Services.Navigation;
using AldaVan.Onstage.Core.Services.Translation;
using AldaVan.Onstage.Core.ViewModels.Discover;
using AldaVan.Onstage.Resources;
using Microsoft.AppCenter.Analytics;
using MvvmHelpers;
using System.Windows.Input;
using Xamarin.Forms;

namespace AldaVan.Onstage.Core.ViewModels.MainPages
{
	public partial class EventsAtPlaceViewModel : BaseViewModel, INavigableObject
	{
		private readonly IDialogService _dialogService;
		private readonly ITranslationService _translationService;

		private string _place;
		private bool _isRefreshing;
		private ICommand _listItemClickedCommand;
		private ICommand _refreshCommand;
		private ICommand _backCommand;

		public string Place
		{
			get => _place;
			set => SetProperty(ref _place, value);
		}

		public bool IsRefreshing
		{
			get => _isRefreshing;
			set => SetProperty(ref _isRefreshing, value);
		}

		/// <summary>
		/// Get-only and never replaced: each reload clears and refills this same instance, so the
		/// view's binding keeps working.
		/// </summary>
		public ObservableRangeCollection<DiscoverEventViewModel> Events { get; } =
	   new ObservableRangeCollection<DiscoverEventViewModel>();

		/// <summary>
		/// Each command is built on first access and cached, so the view always binds to the same
		/// instance.
		/// </summary>
		public ICommand ListItemClickedCommand => _listItemClickedCommand ?? (_listItemClickedCommand = new Command<DiscoverEventViewModel>(async (eventViewModel) => await ShowDetails(eventViewModel)));

		public ICommand RefreshCommand => _refreshCommand ?? (_refreshCommand = new Command(async () => await RefreshData()));

		public ICommand BackCommand => _backCommand ?? (_backCommand = new Command(async () => await OnBackCommand()));

		public EventsAtPlaceViewModel(INavigationService navigationService, IDialogService dialogService, ITranslationService translationService) : base(navigationService)
		{
			_dialogService = dialogService;
			_translationService = translationService;
		}

		/// <summary>
		/// Resolves its services from DependencyService, for cases where the page creates the view
		/// model with no arguments.
		/// </summary>
		public EventsAtPlaceViewModel() : base(DependencyService.Resolve<INavigationService>())
		{
			_dialogService = DependencyService.Resolve<IDialogService>();
			_translationService = DependencyService.Resolve<ITranslationService>();
		}

		public override async Task InitializeAsync(object parameter = null)
		{
			try
			{
				Analytics.TrackEvent("ENTER_PLACE_EVENTS_SCREEN");

				// A null or non-string parameter shows an alert and returns, leaving Place unset
				// and loading nothing.
				if (!(parameter is string place))
				{
					await _dialogService.DisplayErrorAlertAsync(Translations.UnknownError);
					return;
				}

				IsBusy = true;
				// IsVisible is always the inverse of IsBusy, so the content stays hidden while
				// loading.
				IsVisible = !IsBusy;
				Place = place;

				await LoadDataAsync();

				IsBusy = false;
				IsVisible = !IsBusy;
				// Base initialization runs only after the list has loaded.
				await base.InitializeAsync(parameter);
			}
			catch (Exception ex)
			{
				AsyncErrorHandler.HandleException(ex);
				throw;
			}
		}

		private async Task LoadDataAsync(bool forceRefresh = false)
		{
			var events = await FetchDiscoverEventsAsync(forceRefresh);
			// The list is cleared before refilling, so a reload replaces old entries rather than
			// appending to them.
			Events.Clear();
			// OrderBy sorts ascending by EventDate. It is stable, so events with the same date
			// keep their fetched order.
			Events.AddRange(events.Select(MapToViewModel).OrderBy(e => e.EventDate));
		}

		/// <summary>
		/// Fetches the events held at Place through the network manager and its discover cache.
		/// </summary>
		private Task<IEnumerable<DiscoverEventDto>> FetchDiscoverEventsAsync(bool forceRefresh = false)
			=> NetworkManager.Instance.GetEventsFromPlaceAsync(Place, forceRefresh);

		private async Task ShowDetails(DiscoverEventViewModel eventViewModel)
		{
			try
			{
				var eventDetails = await NetworkManager.Instance.GetEventDetailsAsync(eventViewModel.ClientId, eventViewModel.EventId);
				// A null result is treated as a failed download and shows the no-internet alert.
				if (eventDetails != null)
				{
					await NavigationService.NavigateToAsync<EventDetailsViewModel>(eventDetails);
				}
				else
				{
					await _dialogService.DisplayErrorAlertAsync(Translations.UnableToDownloadNoInternet);
				}
			}
			catch (Exception ex)
			{
				// Reported and not rethrown: the caller is the command's fire-and-forget lambda.
				AsyncErrorHandler.HandleException(ex);
			}
		}

		private async Task RefreshData()
		{
			try
			{
				// IsRefreshing drives the view's refresh indicator during the reload.
				IsRefreshing = true;
				// Passes true as forceRefresh, unlike the initial load in InitializeAsync.
				await LoadDataAsync(true);
				IsRefreshing = false;
			}
			catch (Exception ex)
			{
				AsyncErrorHandler.HandleException(ex);
				throw;
			}
		}

		private async Task OnBackCommand()
		{
			try
			{
				await NavigationService.NavigateFromModalAsync();
			}
			catch (Exception ex)
			{
				AsyncErrorHandler.HandleException(ex);
				throw;
			}
		}

		private DiscoverEventViewModel MapToViewModel(DiscoverEventDto eventDto)
		{
			// The flag is worked out for each event from its own LocalLanguageCode.
			var isLocalLanguage = _translationService.IsLocalLanguage(eventDto.LocalLanguageCode);
			return DiscoverEventViewModel.ToModel(eventDto, isLocalLanguage);
		}
	}
}
