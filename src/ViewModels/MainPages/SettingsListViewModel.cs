/*
 * Builds the settings menu from a fixed table of titles and view model types, and shows the app
 * version. InitializeAsync turns each table entry into a new instance of its view model type and
 * copies the title onto it. It then sets Version from Xamarin.Essentials' AppInfo. The busy and
 * visible flags are kept opposite each other while this runs.
 */
using System;
using System.Linq;
using Microsoft.AppCenter.Analytics;
using Xamarin.Essentials;
using Xamarin.Forms;
using Label = Xamarin.Forms.Label;
using TapGestureRecognizer = Xamarin.Forms.TapGestureRecognizer;

namespace AldaVan.Onstage.Core.ViewModels.MainPages
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Helpers;
    using Models;
    using Resources;
    using Services.Navigation;
    using Settings;
    using ViewModels;


    public class SettingsListViewModel : BaseViewModel
    {
        private IEnumerable<BaseSettingViewModel> _settings;
        private string version;

        public IEnumerable<BaseSettingViewModel> Settings
        {
            get => _settings;
            set => SetProperty(ref _settings, value);
        }

        public string Version
        {
            get => version;
            set => SetProperty(ref version, value);
        }

        

        /// <summary>
        /// Static table shared by all instances; its order is the order of Settings, and its titles
        /// are read once when the type is initialized.
        /// </summary>
        private static readonly IEnumerable<SettingModel> _settingsMap = new[]
        {
            new SettingModel
            {
                Title = Translations.AboutOnstage,
                ViewModel = typeof(AboutOnstageViewModel),
                
            },
            new SettingModel
            {
                Title = Translations.FAQ,
                ViewModel = typeof(FaqViewModel)
            },
            new SettingModel()
            {
                Title = Translations.TermsOfService,
                ViewModel = typeof(TermsOfServiceViewModel)
            },
            new SettingModel()
            {
                Title = Translations.ThirdPartyLicenses,
                ViewModel = typeof(ThirdPartyLicensesViewModel)
            },
        };

        public SettingsListViewModel(INavigationService navigationService) : base(navigationService)
        {
        }

        public SettingsListViewModel() : base(DependencyService.Resolve<INavigationService>())
        {
        }

        public override async Task InitializeAsync(object parameter)
        {
            try
            {
                Analytics.TrackEvent("ENTER_SETTINGS_SCREEN");

                IsBusy = true;
                // IsVisible always mirrors the inverse of IsBusy.
                IsVisible = !IsBusy;

                // Select is deferred, so the instances are created when Settings is enumerated,
                // and created anew on each enumeration.
                Settings = _settingsMap.Select(s =>
                    {
                        // Activator.CreateInstance needs a public parameterless constructor on
                        // each listed type.
                        if (Activator.CreateInstance(s.ViewModel) is BaseSettingViewModel viewModel)
                        {
                            viewModel.Title = s.Title;
                            return viewModel;
                        }

                        // A type that does not derive from BaseSettingViewModel yields a null
                        // entry instead of being skipped.
                        return null;
                    }
                );

                IsBusy = false;
                IsVisible = !IsBusy;
                // AppInfo.VersionString is the installed app's version as a display string.
                Version = AppInfo.VersionString;


                // Base initialization runs after Settings and Version are set.
                await base.InitializeAsync(parameter);
            }
            catch (Exception exception)
            {
                AsyncErrorHandler.HandleException(exception);

                throw;
            }
        }
    }
}
