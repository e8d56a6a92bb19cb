/*
 * Holds display data for a clickable item (title, optional role, optional image, link) and opens
 * the link when its command runs. The Role and Image setters ignore blank input and set the
 * matching Has flag before storing the value, so bindings can hide empty parts. Running
 * OpenBrowserCommand logs an analytics event with the title and url, then hands the url to the
 * browser service. An AppException raised there is shown to the user as an error alert.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using AldaVan.Onstage.Core.Exceptions;
using AldaVan.Onstage.Core.Helpers;
using AldaVan.Onstage.Core.Services.Dialog;
using AldaVan.Onstage.Core.Services.WebBrowser;
using Microsoft.AppCenter.Analytics;
using AldaVan.Onstage.Resources;
using MvvmHelpers;
using Xamarin.Forms;
using System.Collections.Generic;

namespace AldaVan.Onstage.Core.ViewModels.Details
{
    /// <summary>
    /// Base view model for items that open their link in the browser.
    /// </summary>
    public class BaseClickableViewModel : ObservableObject
    {
        #region Private fields

        protected readonly IDialogService DialogService;
        protected readonly IWebBrowserService BrowserService;

        #endregion

        #region Public properties

        private string _title;
        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        private bool _hasRole;
        public bool HasRole
        {
            get => _hasRole;
            set => SetProperty(ref _hasRole, value);
        }

        private string _role;
        public string Role
        {
            get => _role;
            set
            {
                // Null, empty or whitespace input is dropped. The previous role stays, and HasRole
                // keeps its current value, so this setter never turns it back to false.
                if (string.IsNullOrWhiteSpace(value))
                {
                    return;
                }

                // HasRole is updated before Role, so listeners get the flag's change notification
                // first.
                HasRole = !string.IsNullOrWhiteSpace(value);
                SetProperty(ref _role, value);
            }
        }

        private bool _hasImage;
        public bool HasImage
        {
            get => _hasImage;
            set => SetProperty(ref _hasImage, value);
        }

        private string _image;
        public string Image
        {
            get => _image;
            set
            {
                // Same rule as Role: blank input keeps the previous image and leaves HasImage
                // unchanged.
                if (string.IsNullOrWhiteSpace(value))
                {
                    return;
                }

                HasImage = !string.IsNullOrWhiteSpace(value);
                SetProperty(ref _image, value);
            }
        }

        private string _url;
        public string Url
        {
            get => _url;
            set => SetProperty(ref _url, value); 
        }

        private ICommand _openBrowserCommand;
        /// <summary>
        /// The command is created on first read and cached. The async lambda is not awaited by
        /// Command, so executing it returns before the browser opens.
        /// </summary>
        public ICommand OpenBrowserCommand => _openBrowserCommand ?? (_openBrowserCommand = new Command(async () => await OnOpenBrowserCommand())); 

        #endregion

        #region Constructors

        public BaseClickableViewModel(IDialogService dialogService, IWebBrowserService browserService)
        {
            DialogService = dialogService;
            BrowserService = browserService;
        }

        /// <summary>
        /// Used when no services are passed in. Both services are resolved through the
        /// Xamarin.Forms DependencyService, so they must be registered there.
        /// </summary>
        public BaseClickableViewModel() : this(DependencyService.Resolve<IDialogService>(), DependencyService.Resolve<IWebBrowserService>()) { }

        #endregion

        #region Private methods

        private async Task OnOpenBrowserCommand()
        {
            try
            {
                Analytics.TrackEvent("BROWSER_OPENED", new Dictionary<string, string>
                {
                    { "title", Title },
                    { "url", Url }
                });

                await BrowserService.OpenInBrowser(Url);
            }
            catch (AppException)
            {
                await DialogService.DisplayErrorAlertAsync(Translations.CannotOpenLink);
            }
        }

        #endregion
    }
}
