/*
 * A settings view model whose content is a fixed Markdown list of libraries and their licences.
 * InitializeAsync sets that text as Content and then runs the base initialisation. Showing the
 * setting navigates to this same view model, passing the Title, and then runs the base handler.
 */
using System.Threading.Tasks;
using AldaVan.Onstage.Core.Services.Navigation;
using Xamarin.Forms;

namespace AldaVan.Onstage.Core.ViewModels.Settings
{
    /// <summary>
    /// Settings page listing the third-party libraries the app uses with their licences.
    /// </summary>
    public class ThirdPartyLicensesViewModel : BaseSettingViewModel
    {
        public ThirdPartyLicensesViewModel(INavigationService navigationService) : base(navigationService)
        {
        }

        /// <summary>
        /// Lets the type be created with no arguments, as SettingModel.ViewModel expects.
        /// INavigationService must already be registered with DependencyService when this runs.
        /// </summary>
        public ThirdPartyLicensesViewModel() : base(DependencyService.Resolve<INavigationService>())
        {
        }

        public override async Task InitializeAsync(object parameter = null)
        {
            // The text is rebuilt on every initialisation and replaces any earlier Content.
            Content = @"# Third-party licenses

ONSTAGE is built with these libraries:

- **Xamarin.Forms**, **Xamarin.Essentials** - MIT License, Microsoft Corporation
- **Microsoft App Center** - MIT License, Microsoft Corporation
- **Refit** - MIT License, .NET Foundation and Contributors
- **Polly** - BSD 3-Clause License, App vNext
- **Akavache** - MIT License, .NET Foundation and Contributors
- **Reactive Extensions (System.Reactive)** - MIT License, .NET Foundation and Contributors
- **Newtonsoft.Json** - MIT License, James Newton-King
- **MvvmHelpers** - MIT License, James Montemagno
- **FFImageLoading** - MIT License, Daniel Luberda and Fabio Cavalcante
- **MarkdownView** - MIT License, Aloïs Deniel
- **Markdig** - BSD 2-Clause License, Alexandre Mutel
- **Plugin.Calendars** - MIT License, Caleb Clarke
- **HttpTracer** - MIT License, Daniel Causer
- **Syncfusion Essential Studio** (rating, PDF viewer) - Syncfusion Community License

Each license's full text is published with the library it covers.
";
            await base.InitializeAsync(parameter);
        }

        protected override async Task OnShowSettingCommand()
        {
            // The navigation is awaited first, so the base handler runs only once the push has
            // finished.
            await NavigationService.NavigateToAsync<ThirdPartyLicensesViewModel>(Title);
            await base.OnShowSettingCommand();
        }
    }
}
