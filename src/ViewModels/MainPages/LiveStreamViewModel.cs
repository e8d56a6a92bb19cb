/*
 * Plays a live stream chosen from a list of camera URLs kept in storage and lets the user switch
 * between the camera feeds. InitializeAsync reads the list under "streamUrlsKey", rebuilds a
 * dictionary keyed by list position and selects camera "0". When the list is missing or empty, it
 * logs an error with the event's title and closes the modal on the main thread instead.
 * SwitchToCameraCommand hands its parameter to SwitchCamera, which sets StreamUrl from the
 * dictionary.
 */
using System;
using Microsoft.AppCenter.Crashes;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Input;
using AldaVan.Onstage.Core.Dtos;
using AldaVan.Onstage.Core.Helpers;
using AldaVan.Onstage.Core.Services.Navigation;
using AldaVan.Onstage.Core.Services.Storage;
using AldaVan.Onstage.Core.ViewModels.Details;
using Xamarin.Forms;

namespace AldaVan.Onstage.Core.ViewModels.MainPages
    {
    public class LiveStreamViewModel : BaseDetailViewModel
    {
        private readonly IStorageService _storageService;

        private string _streamUrl;
        /// <summary>
        /// Maps a camera index to its URL, filled in list order by InitializeAsync.
        /// </summary>
        private readonly Dictionary<int, string> _streamUrls = new Dictionary<int, string>();
        private ICommand _switchToCameraCommand;

        public string StreamUrl
        {
            get => _streamUrl;
            set => SetProperty(ref _streamUrl, value);
        }

        /// <summary>
        /// Cached after the first get; SwitchCamera casts the command parameter to string and
        /// parses it as an integer index.
        /// </summary>
        public ICommand SwitchToCameraCommand =>
            _switchToCameraCommand = _switchToCameraCommand ??
                                     new Command<object>(SwitchCamera);

        public LiveStreamViewModel() : this(DependencyService.Resolve<INavigationService>(),
            DependencyService.Resolve<IStorageService>())
        {
        }

        public LiveStreamViewModel(INavigationService navigationService, IStorageService storageService) : base(
            navigationService)
        {
            _storageService = storageService;
        }

        public override async Task InitializeAsync(object parameter = null)
        {
            try
            {
                List<string> streamUrls = _storageService.GetValue<List<string>>("streamUrlsKey");
                // Cleared first because Dictionary.Add throws on an existing key, so a second
                // initialization would otherwise fail on key 0.
                _streamUrls?.Clear();
                if (streamUrls is null || streamUrls.Count == 0)
                {
                    // The title is read through ?., so a null parameter logs a null title.
                    Crashes.TrackError(new ApplicationException("Stream urls are null in storage"),
                        new Dictionary<string, string>() {{"eventTitle", ((EventDto)parameter)?.Title}});
                    // The navigation is posted to the main thread and not awaited, so base
                    // initialization below still runs.
                    Device.BeginInvokeOnMainThread(() => NavigationService.NavigateFromModalAsync());
                }
                else
                {
                    // Keys are list positions: ["a", "b"] gives {0: "a", 1: "b"}.
                    for (int i = 0; i < streamUrls.Count; i++)
                    {
                        _streamUrls?.Add(i, streamUrls[i]);
                    }

                    // Starts on the first camera.
                    SwitchCamera("0");
                }

                await base.InitializeAsync(parameter);
            }
            catch (Exception exception)
            {
                AsyncErrorHandler.HandleException(exception);

                throw;
            }
        }


        private void SwitchCamera(object camera)
        {
            if (_streamUrls == null)
            {
                StreamUrl = string.Empty;
                return;
            }

            // Parsed with the invariant culture, so "1" reads the same under any device locale.
            var index = int.Parse((string)camera, CultureInfo.InvariantCulture);
            // An unknown index clears the stream: with two URLs, camera "5" sets StreamUrl to an
            // empty string.
            StreamUrl = _streamUrls.ContainsKey(index) ? _streamUrls[index] : string.Empty;
        }

        private void CloseModalTapped()
        {
            NavigationService.NavigateFromModalAsync();
        }
    }
}
