using System.Threading.Tasks;
using AldaVan.Onstage.Core.Services.Navigation;

namespace AldaVan.Onstage.Core.ViewModels.MainPages
{
    /// <summary>
    /// Shared base for screens: holds navigation and visibility state and a no-op initialization
    /// hook.
    /// </summary>
    public class BaseViewModel : MvvmHelpers.BaseViewModel, IInitializableObject
    {
        protected readonly INavigationService NavigationService;
        /// <summary>
        /// Starts true so the first load can be told apart from later refreshes.
        /// </summary>
        private bool _isInitialLoad = true;
        protected bool IsInitialLoad
        {
            get => _isInitialLoad;
            set => SetProperty(ref _isInitialLoad, value);
        }

        /// <summary>
        /// Starts true, so a screen is visible until something hides it.
        /// </summary>
        private bool _isVisible = true;
        public bool IsVisible
        {
            get => _isVisible;
            set
            {
                SetProperty(ref _isVisible, value);
            }
        }

        public BaseViewModel(INavigationService navigationService)
        {
            NavigationService = navigationService;
        }

        /// <summary>
        /// Default does nothing and completes at once; screens override it to load their data.
        /// </summary>
        public virtual Task InitializeAsync(object parameter = null) => Task.CompletedTask;
    }
}
