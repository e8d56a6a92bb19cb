/*
 * Maps a DiscoverEventDto into an event card that derives from FavoriteViewModel. The two
 * factories differ only in how the base is built: ToModel uses the parameterless constructor, and
 * FromModel passes the given dialog and storage services. Both choose Title and Location by the
 * same language rule and start every card with IsStored false.
 */
namespace AldaVan.Onstage.Core.ViewModels.Discover
{
    public class DiscoverEventViewModel : Details.FavoriteViewModel
    {
        public DiscoverEventViewModel(Services.Dialog.IDialogService dialogService, Services.Storage.IStorageService storageService) : base(dialogService, storageService)
        {
        }

        public DiscoverEventViewModel()
        {
        }

        /// <summary>
        /// Here the caller decides isLocalLanguage rather than it being resolved from a language
        /// code. With a null DTO the ids, Image, Title and Location stay null, not empty. EventDate
        /// takes the default of its type, and IsPremium is false.
        /// </summary>
        public static DiscoverEventViewModel ToModel(Dtos.DiscoverEventDto eventDto, bool isLocalLanguage)
            => new()
            {
                ClientId = eventDto?.ClientId,
                EventId = eventDto?.EventId,
                Image = eventDto?.Image,
                Title = isLocalLanguage ? eventDto?.Title : (string.IsNullOrWhiteSpace(eventDto?.TitleEN) ? eventDto?.Title : eventDto.TitleEN),
                Location = isLocalLanguage ? eventDto?.Location : (string.IsNullOrWhiteSpace(eventDto?.LocationEN) ? eventDto?.Location : eventDto.LocationEN),
                EventDate = eventDto?.EventDate ?? default,
                IsPremium = eventDto?.IsPremium ?? false,
                IsStored = false
            };

        /// <summary>
        /// Same field mapping as ToModel, so the two initializers must be kept in step when a field
        /// is added.
        /// </summary>
        public static DiscoverEventViewModel FromModel(Dtos.DiscoverEventDto eventDto, bool isLocalLanguage, Services.Dialog.IDialogService dialogService, Services.Storage.IStorageService storageService)
            => new(dialogService, storageService)
            {
                ClientId = eventDto?.ClientId,
                EventId = eventDto?.EventId,
                Image = eventDto?.Image,
                Title = isLocalLanguage ? eventDto?.Title : (string.IsNullOrWhiteSpace(eventDto?.TitleEN) ? eventDto?.Title : eventDto.TitleEN),
                Location = isLocalLanguage ? eventDto?.Location : (string.IsNullOrWhiteSpace(eventDto?.LocationEN) ? eventDto?.Location : eventDto.LocationEN),
                EventDate = eventDto?.EventDate ?? default,
                IsPremium = eventDto?.IsPremium ?? false,
                IsStored = false
            };
    }
}
