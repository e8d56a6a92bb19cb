/*
 * Maps an organizer DTO to a clickable view model. It takes TitleEN when the language code is not
 * local and TitleEN is not blank, and Title otherwise. A null DTO or null fields fall back to
 * empty strings, so Title, Image and Url are never null.
 */
using AldaVan.Onstage.Core.Dtos;
using AldaVan.Onstage.Core.Services.Translation;
using Xamarin.Forms;

namespace AldaVan.Onstage.Core.ViewModels.Details
{
    public class OrganizerViewModel : BaseClickableViewModel
    {
        public static OrganizerViewModel FromModel(OrganizerDto organizerDto, string localLanguageCode)
        {
            var translationService = DependencyService.Resolve<ITranslationService>();
            var isLocalLanguage = translationService.IsLocalLanguage(localLanguageCode);

            return new OrganizerViewModel
            {
                Title = (!isLocalLanguage && !string.IsNullOrWhiteSpace(organizerDto?.TitleEN) ? organizerDto.TitleEN : organizerDto?.Title) ?? string.Empty,
                Image = organizerDto?.Image ?? string.Empty,
                Url = organizerDto?.Url ?? string.Empty,
            };
        }
    }
}
