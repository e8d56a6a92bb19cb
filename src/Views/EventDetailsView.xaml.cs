/*
 * Restores a saved scroll offset when the page appears, starts the view model's initialization in
 * the background, and switches the navigation bar between light and dark as the page scrolls. The
 * scroll handler does nothing until OnAppearing has stored the parent navigation page.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AldaVan.Onstage.Core.Views
{
    public partial class EventDetailsPage : ContentPage
    {
        double _scrollYPosition;
        NavigationPage _navigationPage;

        protected override void OnAppearing()
        {
            // This cast throws if the parent is not a NavigationPage.
            _navigationPage = (NavigationPage)Parent;
            _navigationPage.BarBackgroundColor = LightBarBackgroundColor;
            DetailsScrollView.ScrollToAsync(0, _scrollYPosition, false);
            var vm = (AldaVan.Onstage.Core.ViewModels.MainPages.EventDetailsViewModel)BindingContext;
            // The task is discarded, so the page appears without waiting for initialization.
            _ = Task.Run(async () =>
            {
                await vm.InitializeAsync(vm.EventModel).ConfigureAwait(false);
            });
            if (!string.IsNullOrWhiteSpace(PlaceLabel.Text))
            {
                PlaceLabel.TextDecorations = TextDecorations.Underline;
            }
            base.OnAppearing();
        }

        public void ScrollView_Scrolled(object sender, ScrolledEventArgs e)
        {
            if (_navigationPage == null || e == null)
            {
                return;
            }

            double scrolledY = e.ScrollY;
            // Overscroll above the top snaps back to zero with the light bar.
            if (scrolledY < 0)
            {
                _navigationPage.BarBackgroundColor = LightBarBackgroundColor;
                DetailsScrollView.ScrollToAsync(0, 0, false);
            }
            else if (scrolledY < DescriptionGrid.Height + DarkBar.Height - PlaceLabel.Height)
            {
                // The threshold is DescriptionGrid.Height + DarkBar.Height - PlaceLabel.Height.
                // With heights 300, 50 and 20 it is 330, so the bar turns dark from an offset of
                // 330.
                _navigationPage.BarBackgroundColor = LightBarBackgroundColor;
            }
            else if (scrolledY >= DescriptionGrid.Height + DarkBar.Height - PlaceLabel.Height)
            {
                _navigationPage.BarBackgroundColor = DarkBarBackgroundColor;
            }
        }

        protected override void OnDisappearing()
        {
            // Negative offsets are stored as zero.
            _scrollYPosition = DetailsScrollView.ScrollY > 0 ? DetailsScrollView.ScrollY : 0;
            base.OnDisappearing();
        }
    }
}
