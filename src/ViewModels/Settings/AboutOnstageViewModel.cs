/*
 * Backs the About settings row. Initialization fills Content with a fixed description and then
 * lets the base class take the title parameter. The show command opens another instance of this
 * view model before the base class records the analytics event.
 */
using System.Threading.Tasks;
using AldaVan.Onstage.Core.Services.Dialog;
using AldaVan.Onstage.Core.Services.Navigation;
using Xamarin.Forms;

namespace AldaVan.Onstage.Core.ViewModels.Settings
{
    public class AboutOnstageViewModel : BaseSettingViewModel
    {
        private readonly IDialogService _dialogService;
        public AboutOnstageViewModel(INavigationService navigationService, IDialogService dialogService) : base(navigationService)
        {
            _dialogService = dialogService;
        }

        /// <summary>
        /// This constructor resolves both services from the Xamarin.Forms DependencyService and
        /// chains to the main constructor, so both paths set the same fields.
        /// </summary>
        public AboutOnstageViewModel() : this(DependencyService.Resolve<INavigationService>(), DependencyService.Resolve<IDialogService>())
        {
        }

        public override async Task InitializeAsync(object parameter = null)
        {
            Content = "ONSTAGE mobile app is a game-changing mobile app for concert venues, events and live " +
                      "performances and a digital concert programme enriched with new possibilities of interacting " +
                      "with the audience before, during and after the event. With the app, the listeners can explore " +
                      "worldwide concerts and exclusive content on performers, composers and venues and increase " +
                      "their engagement thanks to scores, concert rating, social media sharing and access to direct " +
                      "video streaming with individual choice between four cameras and now, it is all within range of " +
                      "your smartphone.\n";
            await base.InitializeAsync(parameter);
        }

        protected override async Task OnShowSettingCommand()
        {
            // Title goes as the navigation parameter, so the opened page can keep the same
            // heading. The analytics event runs only after this await completes.
            await NavigationService.NavigateToAsync<AboutOnstageViewModel>(Title);
            await base.OnShowSettingCommand();
        }
    }
}
