/*
 * Code-behind for a settings page that hides the navigation bar, keeps content inside the iOS safe
 * area, and initializes its bound view model whenever the page appears.
 */
using AldaVan.Onstage.Core.ViewModels.MainPages;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using NavigationPage = Xamarin.Forms.NavigationPage;

namespace AldaVan.Onstage.Core.Views.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsListPage : ContentPage
    {
        public SettingsListPage()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, string.Empty);
            NavigationPage.SetHasNavigationBar(this, false);
            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
        }

        protected override async void OnAppearing()
        {
            // A null binding context, or one that isn't a BaseViewModel, skips initialization.
            var viewModel = BindingContext as BaseViewModel;
            if (viewModel != null)
            {
                // Runs on every appearance, not just the first, passing no navigation parameter.
                await viewModel.InitializeAsync(null);
            }
        }
    }
}
