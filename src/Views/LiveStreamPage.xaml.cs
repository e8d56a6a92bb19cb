/*
 * Presents the live stream page without a navigation bar and, each time it appears, starts the
 * view model's initialization on a background task while animating the player on the main thread
 * into a rotated, centered layout, then fading in the close and camera containers.
 */
using AldaVan.Onstage.Core.Helpers;
using AldaVan.Onstage.Core.Interfaces;
using AldaVan.Onstage.Core.ViewModels.MainPages;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using NavigationPage = Xamarin.Forms.NavigationPage;
using Page = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;

namespace AldaVan.Onstage.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LiveStreamPage : ContentPage
    {
        /// <summary>
        /// Gives the navigation bar height that is subtracted from the vertical centering offset.
        /// </summary>
        private readonly INavigationBarInfo _navigationBarInfo;

        public LiveStreamPage()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, string.Empty);
            NavigationPage.SetHasNavigationBar(this, false);
            Page.SetUseSafeArea(this, true);
            _navigationBarInfo = DependencyService.Get<INavigationBarInfo>();
        }

        protected override void OnAppearing()
        {
            var vm = (LiveStreamViewModel)BindingContext;
            // Not awaited, so appearing and the animations go ahead without waiting for
            // initialization.
            Task.Run(async () => await vm.InitializeAsync(parameter: null));
            Device.InvokeOnMainThreadAsync(async () => await InitializeView());
            base.OnAppearing();
        }

        private async Task InitializeView()
        {
            try
            {
                await PlayerView.FadeTo(0.1, 250, null);
                await PlayerView.RotateTo(90, 100, Easing.CubicInOut);
                // Width and height come from the page's swapped bounds because the view is now
                // turned 90 degrees.
                await PlayerView.LayoutTo(new Rectangle(0.5, 0.5, this.Bounds.Height - 12, this.Bounds.Width), 250, Easing.CubicInOut);

                // Centers the player: a page center X of 200.0 minus a player center X of 150.0
                // gives a 50.0 shift right.
                var x = Math.Round(this.Bounds.Center.X, 1) - Math.Round(this.PlayerView.Bounds.Center.X, 1);
                var y = Math.Round(this.Bounds.Center.Y, 1) - Math.Round(this.PlayerView.Bounds.Center.Y, 1) - _navigationBarInfo.GetNavigationBarHeight();
                await PlayerView.TranslateTo(x, y, 250, null);
                await PlayerView.FadeTo(1, 250, null);
                await CloseContainer.FadeTo(1, 250, null);
                await CameraContainer.FadeTo(1, 250, null);
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
                throw;
            }
        }
    }
}
