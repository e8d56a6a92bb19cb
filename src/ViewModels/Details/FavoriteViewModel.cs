/*
 * Holds one event's display fields and switches its favorite status on and off. The command asks
 * the storage service whether this view model is already saved, records an add or remove analytics
 * event, and then removes or adds it. It then flips IsStored and shows a translated confirmation.
 * Setting IsStored also swaps the star icon name, so the icon follows the stored state. Both
 * services come from DependencyService unless they are passed to the second constructor.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using AldaVan.Onstage.Core.Dtos;
using AldaVan.Onstage.Core.Helpers;
using AldaVan.Onstage.Core.Services.Dialog;
using AldaVan.Onstage.Core.Services.Storage;
using AldaVan.Onstage.Resources;
using MvvmHelpers;
using Xamarin.Forms;

namespace AldaVan.Onstage.Core.ViewModels.Details
{
    public class FavoriteViewModel : ObservableObject
    {
        protected readonly IDialogService DialogService;
        protected readonly IStorageService StorageService;

        string _title;
        string _image;
        string _location;
        DateTime _eventDate;
        bool _isPremium;
        /// <summary>
        /// Starts as "StarIcon" to match IsStored's default of false, which is the same name
        /// InternalUpdateIconToDisplay picks for false.
        /// </summary>
        string _iconToDisplay = "StarIcon";
        bool _isStored;

        ICommand _addEventToFavoritesCommand;

        /// <summary>
        /// EventId and ClientId are plain auto-properties, so changing them raises no
        /// property-change notification.
        /// </summary>
        public string EventId { get; set; }

        public string ClientId { get; set; }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public string Image
        {
            get => _image;
            set => SetProperty(ref _image, value);
        }

        public string Location
        {
            get => _location;
            set => SetProperty(ref _location, value);
        }

        public DateTime EventDate
        {
            get => _eventDate;
            set => SetProperty(ref _eventDate, value);
        }

        public bool IsPremium
        {
            get => _isPremium;
            set => SetProperty(ref _isPremium, value);
        }

        public string IconToDisplay
        {
            get => _iconToDisplay;
            set => SetProperty(ref _iconToDisplay, value);
        }

        public bool IsStored
        {
            get => _isStored;
            set
            {
                SetProperty(ref _isStored, value);
                // Runs on every set, even when SetProperty found no change; the icon setter then
                // sees the same name and does nothing.
                InternalUpdateIconToDisplay(value);
            }
        }

        /// <summary>
        /// Created on first read and cached in the field, so every binding gets the same command
        /// instance.
        /// </summary>
        public ICommand AddEventToFavoritesCommand =>
            _addEventToFavoritesCommand ?? (_addEventToFavoritesCommand = new Command(async () => await OnAddEventToFavoritesCommand()));

        public FavoriteViewModel()
            : this(
                DependencyService.Resolve<IDialogService>(),
                DependencyService.Resolve<IStorageService>())
        { }

        public FavoriteViewModel(IDialogService dialogService, IStorageService storageService)
            : base()
        {
            DialogService = dialogService;
            StorageService = storageService;
        }

        async Task OnAddEventToFavoritesCommand()
        {
            try
            {
                // The view model itself is the item handed to the storage service; the storage
                // service decides how an item is matched.
                var isStored = await StorageService.IsSavedAsync(this);
                // Tracked before the write, using the state just read: true logs a removal and
                // false logs an addition.
                TrackAddToFavorites(isStored);

                if (isStored)
                {
                    await StorageService.RemoveAsync(this);
                }
                else
                {
                    await StorageService.AddAsync(this);
                }

                // Flipped from the state read before the write, not re-read. If the event was
                // stored, IsStored becomes false, the icon becomes "StarIcon" and the
                // RemovedFromFavorites text is shown. If AddAsync or RemoveAsync throws, this line
                // is skipped and IsStored and the icon keep their old values.
                IsStored = !isStored;
                var message = IsStored ? Translations.AddedToFavorites : Translations.RemovedFromFavorites;
                await DialogService.DisplayInfoAlertAsync(message);
            }
            catch (Exception ex)
            {
                // Reported and not rethrown: the caller is the command's fire-and-forget lambda.
                AsyncErrorHandler.HandleException(ex);
            }
        }

        void InternalUpdateIconToDisplay(bool isStored)
        {
            IconToDisplay = isStored ? "StarFilledIcon" : "StarIcon";
        }

        void TrackAddToFavorites(bool isStored)
        {
            // The date is sent in the current culture's long date format.
            Microsoft.AppCenter.Analytics.Analytics.TrackEvent(
                !isStored ? "ADD_EVENT_TO_FAVORITES" : "REMOVE_EVENT_FROM_FAVORITES",
                new Dictionary<string, string>
            {
                { "eventTitle", Title },
                { "eventLocation", Location },
                { "eventDate", EventDate.ToLongDateString() }
            });
        }
    }
}
