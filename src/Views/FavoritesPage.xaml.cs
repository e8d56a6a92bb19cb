/*
 * Code-behind for a favorites page that hides the navigation bar and keeps content inside the iOS
 * safe area. Each time it appears it initializes its view model, and list taps are forwarded to
 * that view model's command.
 */
using AldaVan.Onstage.Core.ViewModels.Details;
using AldaVan.Onstage.Core.ViewModels.MainPages;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using ListView = Xamarin.Forms.ListView;
using NavigationPage = Xamarin.Forms.NavigationPage;

namespace AldaVan.Onstage.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FavoritesPage : ContentPage
    {
        public FavoritesPage()
        {
            InitializeComponent();

            // Pages pushed from this one show no back-button text.
            NavigationPage.SetBackButtonTitle(this, string.Empty);

            NavigationPage.SetHasNavigationBar(this, false);
            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if (BindingContext is BaseViewModel viewModel)
                await viewModel.InitializeAsync(null);
        }

        private void ListView_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Setting SelectedItem to null below fires this handler again with null; this return
            // ends that second call.
            if (e.SelectedItem == null)
            {
                return;
            }

            var item = e.SelectedItem as FavoriteViewModel;
            var viewModel = BindingContext as FavoritesViewModel;

            // The item is null when the selection isn't a FavoriteViewModel, and it still reaches
            // CanExecute.
            if (viewModel != null && viewModel.ListItemClickedCommand.CanExecute(item))
            {
                viewModel.ListItemClickedCommand.Execute(item);
            }

            // Manually deselect item.
            ((ListView)sender).SelectedItem = null;
        }
    }
}
