/*
 * Binds an onboarding view model built with the resolved navigation service, then advances the
 * carousel every three seconds while the page is shown and runs the skip command once the position
 * moves past the last item.
 */
using System;
using AldaVan.Onstage.Core.ViewModels.Onboarding;
using Xamarin.Forms;
using Xamarin.Forms.DebugRainbows;
using Xamarin.Forms.Xaml;

namespace AldaVan.Onstage.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OnboardingPage : ContentPage
    {
        public OnboardingPage()
        {
            InitializeComponent();

            BindingContext = new OnboardingViewModel(DependencyService.Resolve<Services.Navigation.INavigationService>());
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            var viewModel = BindingContext as OnboardingViewModel;
            // Returning true keeps the timer repeating and returning false stops it.
            Device.StartTimer(TimeSpan.FromSeconds(3), () =>
            {
                CarouselView.Position++;
                // The loop body always returns, so this acts as a single check, e.g. with 3 items,
                // position 3 triggers skip.
                while (viewModel.OnBoardingItems.Count <= CarouselView.Position)
                {
                    viewModel.SkipCommand.Execute(null);
                    return false;
                }
                return true;
            });
        }
    }
}
