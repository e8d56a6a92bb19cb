/*
 * Shared base for settings screens, holding a bindable Title and Content, lazily built show and
 * back commands, and the navigation and translation services. A subclass fills Content in its
 * InitializeAsync override and then calls this version. Its show override navigates first and then
 * calls the base handler, which logs an App Center event carrying the current Title.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using AldaVan.Onstage.Core.Helpers;
using AldaVan.Onstage.Core.Services.Navigation;
using AldaVan.Onstage.Core.Services.Translation;
using Microsoft.AppCenter.Analytics;
using MvvmHelpers;
using Xamarin.Forms;

namespace AldaVan.Onstage.Core.ViewModels.Settings
{
    public class BaseSettingViewModel : ObservableObject, INavigableObject, IInitializableObject
    {
        protected readonly INavigationService NavigationService;
        protected readonly ITranslationService TranslationService;

        private string _title;

        public string Title
        {
            get => _title;
            // MvvmHelpers' SetProperty stores the value and raises PropertyChanged only when it
            // differs from the current one, so bound views refresh only on real changes.
            set => SetProperty(ref _title, value);
        }

        private string _content;

        public string Content
        {
            get => _content;
            set => SetProperty(ref _content, value);
        }

        private ICommand _showSettingCommand;

        /// <summary>
        /// The command is created on first read and cached, so every binding gets the same Command
        /// instance. BackCommand follows the same pattern.
        /// </summary>
        public ICommand ShowSettingCommand =>
            _showSettingCommand ??= new Command(async () => { await OnShowSettingCommand(); });


        private ICommand _backCommand;

        public ICommand BackCommand =>
            _backCommand ??= new Command(async () => { await OnBackCommand(); });


        public BaseSettingViewModel(INavigationService navigationService,
            ITranslationService translationService)
        {
            NavigationService = navigationService;
            TranslationService = translationService;
        }

        /// <summary>
        /// The translation service is resolved from DependencyService here, so subclasses need to
        /// pass only navigation.
        /// </summary>
        public BaseSettingViewModel(INavigationService navigationService) : this(navigationService,
            DependencyService.Resolve<ITranslationService>())
        {
        }

        /// <summary>
        /// Takes the row's title when one is passed; subclasses set Content and then call this.
        /// </summary>
        public virtual async Task InitializeAsync(object parameter = null)
        {
            // A null or non-string parameter leaves Title unchanged, so the page keeps any title
            // set earlier.
            if (parameter is string title)
                Title = title;
            await Task.CompletedTask;
        }

        protected virtual async Task OnShowSettingCommand()
        {
            // The event is tagged with whatever Title holds at the time of the call. Subclasses
            // call this after their own navigation, so the event follows the push.
            Analytics.TrackEvent("ENTER_SETTING_DETAILS_SCREEN",
                new Dictionary<string, string>
                {
                    ["settingTitle"] = this.Title,
                });
            await Task.CompletedTask;
        }

        /// <summary>
        /// Settings pages are pushed onto the settings tab, so back pops the page.
        /// </summary>
        protected virtual async Task OnBackCommand()
        {
            await NavigationService.NavigateBackAsync();
        }
    }
}
