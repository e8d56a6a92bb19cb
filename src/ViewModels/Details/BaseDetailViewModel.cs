/*
 * Base for detail screens that show a subtitle, image and description and are reached through the
 * navigation service. Each text property keeps a Has flag in step with it, so views can hide empty
 * parts. The description also feeds HtmlContent, which renders it for a WebView, and
 * ShowDetailsCommand, which may run only while a description exists. Derived classes supply the
 * details action by overriding OnShowCommand. BackCommand leaves the page through the navigation
 * service's modal back navigation.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using AldaVan.Onstage.Core.Helpers;
using AldaVan.Onstage.Core.Services.Navigation;
using AldaVan.Onstage.Core.Services.Translation;
using AldaVan.Onstage.Core.ViewModels.MainPages;
using Xamarin.Forms;

namespace AldaVan.Onstage.Core.ViewModels.Details
{
    /// <summary>
    /// Provides a base <see cref="BaseViewModel"/> class to detail view models from application logic.
    /// </summary>
    public abstract class BaseDetailViewModel : BaseViewModel, INavigableObject
    {
        #region Private fields

        protected readonly ITranslationService TranslationService;

        #endregion

        #region Public properties

        private bool _hasSubtitle;
        public bool HasSubtitle
        {
            get => _hasSubtitle;
            set => SetProperty(ref _hasSubtitle, value);
        }

        private string _subtitle;
        public string Subtitle
        {
            get => _subtitle;
            set
            {
                // Blank input is ignored, so the old subtitle and HasSubtitle stay as they were.
                if (string.IsNullOrWhiteSpace(value))
                {
                    return;
                }

                // Here the value is stored before its flag, the reverse of the order in
                // BaseClickableViewModel.
                SetProperty(ref _subtitle, value);
                HasSubtitle = !string.IsNullOrWhiteSpace(value);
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
                // Unlike Subtitle, blank values are stored. Setting an empty string therefore
                // clears the image and turns HasImage false.
                SetProperty(ref _image, value);
                HasImage = !string.IsNullOrWhiteSpace(value);
            }
        }

        private bool _hasDescription;
        public bool HasDescription
        {
            get => _hasDescription;
            set => SetProperty(ref _hasDescription, value);
        }
        
        private string _description;
        public string Description
        {
            get => _description;
            set
            {
                // Blank descriptions are stored too, and HasDescription becomes false for them,
                // which disables ShowDetailsCommand.
                SetProperty(ref _description, value);
                HasDescription = !string.IsNullOrWhiteSpace(value);
            }
        }

        private HtmlWebViewSource _htmlSource;
        public HtmlWebViewSource HtmlContent
        {
            get
            {
                // One HtmlWebViewSource is reused across reads. Its Html is rebuilt from the
                // current description on every get, so each read reflects the latest Description.
                _htmlSource = _htmlSource ?? new HtmlWebViewSource();
                _htmlSource.Html = ContentHelper.PrepareHTMLContent(_description, "webView");

                return _htmlSource;
            }
        }

        private ICommand _backCommand;
        public ICommand BackCommand => _backCommand ?? (_backCommand = new Command(async () => await OnBackCommand()));

        private ICommand _showDetailsCommand;
        /// <summary>
        /// The canExecute delegate reads HasDescription whenever the command is queried. With no
        /// description, the details command reports it cannot execute.
        /// </summary>
        public ICommand ShowDetailsCommand => _showDetailsCommand ?? (_showDetailsCommand = new Command(async () => await OnShowCommand(), () => HasDescription));

        #endregion

        #region Constructors

        protected BaseDetailViewModel(INavigationService navigationService, ITranslationService translationService) : base(navigationService)
            => TranslationService = translationService;

        /// <summary>
        /// Resolves the translation service from DependencyService when none is passed in.
        /// </summary>
        protected BaseDetailViewModel(INavigationService navigationService) : base(navigationService)
            => TranslationService = DependencyService.Resolve<ITranslationService>();

        #endregion

        #region Private methods

        /// <summary>
        /// The default does nothing. Derived view models override it to show their details.
        /// </summary>
        protected virtual async Task OnShowCommand()
            => await Task.CompletedTask;

        #endregion

        #region Task methods

        private async Task OnBackCommand()
            => await NavigationService.NavigateFromModalAsync();

        #endregion
    }
}
