/*
 * Builds and shows the detail screen for one work of an event plan. FromModel copies an
 * EventPlanDto into title, description, image and subtitle, choosing the EN-suffixed fields when
 * the language code is not local. The show command logs an analytics event with the title and then
 * opens this view model as a modal.
 */
using System.Threading.Tasks;
using AldaVan.Onstage.Core.Dtos;
using AldaVan.Onstage.Core.Services.Navigation;
using AldaVan.Onstage.Core.Services.Translation;
using AldaVan.Onstage.Core.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Microsoft.AppCenter.Analytics;
using System.Collections.Generic;
using AldaVan.Onstage.Core.Helpers;

namespace AldaVan.Onstage.Core.ViewModels.Details
{
    public class WorkDetailViewModel : BaseDetailViewModel
    {
        public WorkDetailViewModel(INavigationService navigationService, ITranslationService translationService) : base(navigationService, translationService)
        {
        }

        /// <summary>
        /// Resolves both services from the Xamarin.Forms DependencyService, which lets FromModel's
        /// object initializer construct instances without arguments.
        /// </summary>
        public WorkDetailViewModel() : this(DependencyService.Resolve<INavigationService>(), DependencyService.Resolve<ITranslationService>())
        {
        }

        protected override async Task OnShowCommand()
        {
            Analytics.TrackEvent(AnalyticsEvents.ENTER_WORK_DETAILS_SCREEN, new Dictionary<string, string>
            {
                { "workTitle", Title }
            });

            // Passes this instance, so the modal shows the properties that are already filled in.
            await NavigationService.NavigateToModalAsync<WorkDetailViewModel>(this);
        }

        public static WorkDetailViewModel FromModel(EventPlanDto eventPlanDto, string localLanguageCode)
        {
            var translationService = DependencyService.Resolve<ITranslationService>();

            var isLocalLanguage = translationService.IsLocalLanguage(localLanguageCode);

            return new WorkDetailViewModel
            {
                Title = (isLocalLanguage ? eventPlanDto?.Title : ( string.IsNullOrWhiteSpace(eventPlanDto?.TitleEN) ? eventPlanDto?.Title : eventPlanDto?.TitleEN)) ?? string.Empty,
                Description = (isLocalLanguage ? eventPlanDto?.Description : (string.IsNullOrWhiteSpace(eventPlanDto?.DescriptionEN) ? eventPlanDto?.Description : eventPlanDto.DescriptionEN)) ?? string.Empty,
                Image = eventPlanDto?.Image ?? string.Empty,       
                Subtitle = eventPlanDto?.Composers == null ? string.Empty : string.Join("\n", eventPlanDto?.Composers)
            };
        }
    }
}
