/*
 * Builds and shows an artist's detail screen. FromModel turns an ArtistDto into a view model with
 * texts chosen by language. OnShowCommand logs an analytics event and then opens that same
 * instance as a modal page. The parameterless constructor resolves both services from
 * DependencyService, so FromModel, which uses it, needs them registered.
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
    public class ArtistDetailViewModel : BaseDetailViewModel
    {
        public ArtistDetailViewModel(INavigationService navigationService, ITranslationService translationService) : base(navigationService, translationService)
        {
        }

        public ArtistDetailViewModel() : this(DependencyService.Resolve<INavigationService>(), DependencyService.Resolve<ITranslationService>())
        {
        }

        /// <summary>
        /// The event carries whatever Title holds at call time and is sent before navigation
        /// starts, so it is recorded even when opening the modal throws.
        /// </summary>
        protected async override Task OnShowCommand()
        {
            try
            {
                Analytics.TrackEvent("ENTER_ARTIST_DETAILS_SCREEN", new Dictionary<string, string>
                {
                    { "artistTitle", Title }
                });
                await NavigationService.NavigateToModalAsync<ArtistDetailViewModel>(this);
            }
            catch (System.Exception ex)
            {
                // Reported and not rethrown: the caller is the command's fire-and-forget lambda.
                Helpers.AsyncErrorHandler.HandleException(ex);
            }
        }

        /// <summary>
        /// For a local language each text is taken from the DTO as is. Otherwise the EN field is
        /// used unless it is null or whitespace, then the local field. Example: non-local, TitleEN
        /// "  " and Title "A" give "A". A null DTO yields empty strings throughout, and
        /// artistDto.TitleEN without ?. is reached only once TitleEN is known to be non-blank.
        /// </summary>
        public static ArtistDetailViewModel FromModel(ArtistDto artistDto, string localLanguageCode)
        {
            var isLocalLanguage = DependencyService.Resolve<ITranslationService>().IsLocalLanguage(localLanguageCode);

            return new()
            {
                Title = (isLocalLanguage ? artistDto?.Title : (string.IsNullOrWhiteSpace(artistDto?.TitleEN) ? artistDto?.Title : artistDto.TitleEN)) ?? string.Empty,
                Subtitle = (isLocalLanguage ? artistDto?.Role : (string.IsNullOrWhiteSpace(artistDto?.RoleEN) ? artistDto?.Role : artistDto.RoleEN)) ?? string.Empty,
                Description = (isLocalLanguage ? artistDto?.Description : (string.IsNullOrWhiteSpace(artistDto?.DescriptionEN) ? artistDto?.Description : artistDto.DescriptionEN)) ?? string.Empty,
                Image = artistDto?.Image ?? string.Empty
            };
        }
    }
}
