using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Input;
using AldaVan.Onstage.Core.Helpers;
using AldaVan.Onstage.Core.Models;
using AldaVan.Onstage.Core.Services.Navigation;
using AldaVan.Onstage.Core.ViewModels.MainPages;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace AldaVan.Onstage.Core.ViewModels.Onboarding
{
    public class OnboardingViewModel : BaseViewModel
    {
        public OnboardingViewModel(INavigationService navigationService) : base(navigationService)
        {
            // Lowercased two-letter language code of the current culture, for example "pl" for
            // Polish, picks the image set.
            var language = CultureInfo.CurrentCulture.TwoLetterISOLanguageName.ToLower(CultureInfo.CurrentCulture);

            OnBoardingItems = new List<OnboardingItem>
            {
                new OnboardingItem
                {
                    // Builds names like "second_pl.png"; an image must exist for each supported
                    // language code, or the item has no matching file.
                    ImageSource = "second_" + language + ".png"
                },
                new OnboardingItem
                {
                    ImageSource = "third_" + language + ".png"
                }
            };
        }

        public List<OnboardingItem> OnBoardingItems { get; set; }

        private ICommand _skipCommand;
        public ICommand SkipCommand => _skipCommand ??= new Command(async () => await OnSkipCommand());

        /// <summary>
        /// Skipping stores the flag before navigating, so onboarding stays off even if navigation
        /// then fails.
        /// </summary>
        private async Task OnSkipCommand()
        {
            try
            {
                Preferences.Set("ShowOnboarding", false);

                // Replaces the onboarding flow with the main tabs, opening on the discover screen.
                await NavigationService.InitializeAsync<DiscoverViewModel>(App.RoutingTable, App.Tabs);
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
                throw;
            }
        }
    }
}
