/*
 * Builds and shows a composer's detail screen. FromModel maps a ComposerDto onto Title,
 * Description and Image, choosing each text by language. OnShowCommand logs an analytics event and
 * then opens that same instance as a modal page. Unlike the artist view model, no Subtitle is set.
 */
using AldaVan.Onstage.Core.Dtos;
using AldaVan.Onstage.Core.Services.Navigation;
using AldaVan.Onstage.Core.Services.Translation;
using Microsoft.AppCenter.Analytics;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AldaVan.Onstage.Core.ViewModels.Details
{
    public class ComposerDetailViewModel : BaseDetailViewModel
    {
        public ComposerDetailViewModel(INavigationService navigationService, ITranslationService translationService) : base(navigationService, translationService)
        {
        }

        public ComposerDetailViewModel() : base(DependencyService.Resolve<INavigationService>())
        {
        }

        /// <summary>
        /// The composerTitle value is whatever Title holds when the command runs, so for instances
        /// from FromModel it reflects the language choice made there.
        /// </summary>
        protected async override Task OnShowCommand()
        {
            try
            {
                Analytics.TrackEvent("ENTER_COMPOSER_DETAILS_SCREEN", new Dictionary<string, string>
                {
                    { "composerTitle", Title }
                });
                await NavigationService.NavigateToModalAsync<ComposerDetailViewModel>(this);
            }
            catch (System.Exception ex)
            {
                // Reported and not rethrown: the caller is the command's fire-and-forget lambda.
                Helpers.AsyncErrorHandler.HandleException(ex);
            }
        }

        /// <summary>
        /// Uses the parameterless constructor, so the navigation service comes from
        /// DependencyService. For a local language Title and Description are taken as is. Otherwise
        /// a non-blank EN field wins, falling back to the local field. Null results, including
        /// those from a null DTO, become empty strings.
        /// </summary>
        public static ComposerDetailViewModel FromModel(ComposerDto composerDto, string localLanguageCode)
        {
            var isLocalLanguage = DependencyService.Resolve<ITranslationService>().IsLocalLanguage(localLanguageCode);

            return new()
            {
                Title = (isLocalLanguage ? composerDto?.Title : (string.IsNullOrWhiteSpace(composerDto?.TitleEN) ? composerDto?.Title : composerDto.TitleEN)) ?? string.Empty,
                Description = (isLocalLanguage ? composerDto?.Description : (string.IsNullOrWhiteSpace(composerDto?.DescriptionEN) ? composerDto?.Description : composerDto.DescriptionEN)) ?? string.Empty,
                Image = composerDto?.Image ?? string.Empty
            };
        }
    }
}
