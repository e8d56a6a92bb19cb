/*
 * Code-behind for the discover list, wiring list, search and notification events to the
 * DiscoverViewModel taken from the BindingContext. Each appearance hides the notification banner,
 * subscribes to view-model notification messages and reinitializes the view model. Disappearing
 * drops that subscription. Selection, scroll and search handlers forward to view-model commands
 * after checking CanExecute.
 */
using System.Threading.Tasks;
using AldaVan.Onstage.Core.ViewModels.Discover;
using AldaVan.Onstage.Core.ViewModels.MainPages;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace AldaVan.Onstage.Core.Views
{
    public partial class DiscoverPage : ContentPage
    {
        private const uint AnimationLength = 600;
        private DiscoverViewModel _viewModel;

        public DiscoverPage()
        {
            InitializeComponent();
            // Pages pushed on top of this one show a back button with no title text.
            NavigationPage.SetBackButtonTitle(this, string.Empty);
            NavigationPage.SetHasNavigationBar(this, false);
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(this, true);
        }

        #region Lifecycle

        protected override void OnAppearing()
        {
            // Moves the banner 100 units up over 250 ms so it starts off screen; the animation is
            // not awaited.
            NotificationsContainer.TranslateTo(0, -100, 250);

            MessagingCenter.Subscribe<DiscoverViewModel, string>(this, "SHOW_NOTIFICATION", (sender, args) =>
            {
                NotificationLabel.Text = args;
                // The banner slides in and is hidden again 5 seconds later; a second message
                // within that time schedules its own hide.
                Device.InvokeOnMainThreadAsync(ShowNotification);
            });

            // The scroll and search handlers use _viewModel without a null check, so they rely on
            // this assignment.
            _viewModel = BindingContext as DiscoverViewModel;
            _viewModel?.InitializeAsync(null);

            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Pairs with the subscription in OnAppearing so a reappearing page keeps a single
            // handler.
            MessagingCenter.Unsubscribe<DiscoverViewModel, string>(this, "SHOW_NOTIFICATION");
        }

        #endregion

        private void ListView_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection at the end raises this event again with null, which returns
            // here.
            if (e?.SelectedItem == null)
            {
                return;
            }

            var item = e.SelectedItem as DiscoverEventViewModel;
            if (BindingContext is DiscoverViewModel bindContext && bindContext.ListItemClickedCommand.CanExecute(item))
            {
                bindContext.ListItemClickedCommand.Execute(item);
            }

            ((ListView)sender).SelectedItem = null;
        }

        private void ListView_OnItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var itemIndex = e.ItemIndex;
            var lastItemIndex = _viewModel.Events.Count - 1;

            // With 20 events the last index is 19, so item 19 appearing requests more; CanExecute
            // screens out repeat requests.
            if (itemIndex >= lastItemIndex && _viewModel.LoadMoreCommand.CanExecute(null))
            {
                _viewModel.LoadMoreCommand.Execute(null);
            }
        }

        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Only an emptied search box runs the search here, which resets the results; typed
            // text does not search.
            if (string.IsNullOrEmpty(e.NewTextValue) && _viewModel.SearchCommand.CanExecute(e.NewTextValue))
            {
                _viewModel.SearchCommand.Execute(e.NewTextValue);
            }
        }
    }
}
