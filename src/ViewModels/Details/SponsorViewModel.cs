/*
 * Maps a sponsor DTO to a clickable view model. It uses TitleEN when the language code is not
 * local and TitleEN is not blank, and Title otherwise. A null DTO or null fields become empty
 * strings, so Title, Image and Url are never null.
 */
using AldaVan.Onstage.Core.Dtos;
using AldaVan.Onstage.Core.Services.Translation;
using Xamarin.Forms;

namespace AldaVan.Onstage.Core.ViewModels.Details
{
    public class SponsorViewModel : BaseClickableViewModel
    {
        public static SponsorViewModel FromModel(SponsorDto sponsorDto, string localLanguageCode)
        {
            var translationService = DependencyService.Resolve<ITranslationService>();
            var isLocalLanguage = translationService.IsLocalLanguage(localLanguageCode);

            return new SponsorViewModel
            {
                Title = (!isLocalLanguage && !string.IsNullOrWhiteSpace(sponsorDto?.TitleEN) ? sponsorDto.TitleEN : sponsorDto?.Title) ?? string.Empty,
                Image = sponsorDto?.Image ?? string.Empty,
                Url = sponsorDto?.Url ?? string.Empty,
            };
        }
    }
}
