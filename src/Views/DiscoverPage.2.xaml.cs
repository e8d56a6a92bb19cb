/*
 * Binds the page's search bar, list, busy indicator and stream button to view-model members by
 * property name, and slides a notification panel in, holds it, then slides it out. Path bindings
 * resolve against the page's BindingContext, so they apply once that object exposes these members.
 */
using System.Threading.Tasks;
using AldaVan.Onstage.Core.ViewModels.MainPages;
using Xamarin.Forms;

namespace AldaVan.Onstage.Core.Views
{
    public partial class DiscoverPage : ContentPage
    {
        void ApplyBindings(ActivityIndicator busyIndicator, ImageButton streamButton)
        {
            SearchBar.SetBinding(SearchBar.SearchCommandProperty, nameof(DiscoverViewModel.SearchCommand));

            busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, nameof(DiscoverViewModel.IsBusy));
            busyIndicator.SetBinding(VisualElement.IsVisibleProperty, nameof(DiscoverViewModel.IsBusy));

            listView.SetBinding(ListView.ItemsSourceProperty, nameof(DiscoverViewModel.Events));
            listView.SetBinding(ListView.RefreshCommandProperty, nameof(DiscoverViewModel.RefreshCommand));
            // TwoWay lets a pull-to-refresh gesture write true back to IsBusy, which also shows
            // the busy indicator.
            listView.SetBinding(ListView.IsRefreshingProperty, nameof(DiscoverViewModel.IsBusy), BindingMode.TwoWay);

            streamButton.SetBinding(VisualElement.IsVisibleProperty, nameof(DiscoverViewModel.LiveStreamEnabled));
            streamButton.SetBinding(ImageButton.CommandProperty, nameof(DiscoverViewModel.ShowStreamCommand));
        }

        async Task ShowNotification() 
        {
            NotificationsContainer.IsVisible = true;
            // The panel is made visible first so this slide back to offset 0 can be seen.
            await NotificationsContainer.TranslateTo(0, 0, AnimationLength);
            // One call lasts about 5000 ms plus two AnimationLength slides.
            await Task.Delay(5000);
            await NotificationsContainer.TranslateTo(0, -100, AnimationLength);
            // The panel is hidden at -100, where the next call's slide in starts from.
            NotificationsContainer.IsVisible = false;
        }
    }
}
