/*
 * Code-behind for an event list page: when shown, it opts into the iOS safe area, and a tapped row
 * is handed to the bound view model's command before the list selection is cleared.
 */
using AldaVan.Onstage.Core.ViewModels.Discover;
using AldaVan.Onstage.Core.ViewModels.MainPages;
using Xamarin.Forms;
using PageXaml = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;

namespace AldaVan.Onstage.Core.Views
{
    public partial class EventsAtPlacePage : ContentPage
    {
        public EventsAtPlacePage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            PageXaml.SetUseSafeArea(this, true);
        }

        private void ListView_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection below raises this handler again with a null item, so this
            // return stops that second pass.
            if (e.SelectedItem is null) return;

            // A row of another type becomes null here and is still offered to CanExecute.
            var item = e.SelectedItem as DiscoverEventViewModel;
            var vm = BindingContext as EventsAtPlaceViewModel;

            if (vm != null && vm.ListItemClickedCommand.CanExecute(item)) vm.ListItemClickedCommand.Execute(item);

            ((ListView) sender).SelectedItem = null;
        }
    }
}
