/*
 * Represents one event-plan note as a title and the URL of a PDF. FromModel builds it from a DTO
 * and picks the English title when the language is not the local one and an English title exists.
 * The show command records an analytics event. It then, only when a URL is present, builds a
 * PdfViewerViewModel initialised with this note and opens it as a modal.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using AldaVan.Onstage.Core.Dtos;
using AldaVan.Onstage.Core.Services.Navigation;
using AldaVan.Onstage.Core.Services.Translation;
using MvvmHelpers;
using Xamarin.Forms;

namespace AldaVan.Onstage.Core.ViewModels.Details
{
    public class NoteViewModel : ObservableObject
    {
        readonly INavigationService _navigationService;

        string _title;
        string _url;

        ICommand _showNoteCommand;

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public string Url
        {
            get => _url;
            set => SetProperty(ref _url, value);
        }

        /// <summary>
        /// Subtitle is always empty, so HasSubtitle is always false.
        /// </summary>
        public static bool HasSubtitle => !string.IsNullOrWhiteSpace(Subtitle);

        public static string Subtitle => string.Empty;

        public ICommand ShowNoteCommand =>
            _showNoteCommand ?? (_showNoteCommand = new Command(OnShowNoteCommand));

        public NoteViewModel() : this(DependencyService.Resolve<INavigationService>())
        { }

        public NoteViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
        }

        async void OnShowNoteCommand()
        {
            Microsoft.AppCenter.Analytics.Analytics.TrackEvent(
                "ENTER_NOTES_SCREEN",
                new Dictionary<string, string>
            {
                { "noteTitle", Title },
                { "noteUrl", Url },
            });

            // A blank or whitespace URL still records the analytics event but opens nothing.
            if (!string.IsNullOrWhiteSpace(Url))
            {
                // The inner await runs first, so the viewer already holds this note as its
                // parameter before navigation starts.
                await _navigationService.NavigateToModalAsync<PdfViewerViewModel>(
                    await PdfViewerViewModel.FromNoteViewModelAsync(this));
            }
        }

        public static NoteViewModel FromModel(EventPlanDto eventPlanDto, string localLanguageCode)
        {
            var translationService = DependencyService.Resolve<ITranslationService>();
            var isLocalLanguage = translationService.IsLocalLanguage(localLanguageCode);

            // Example: with a non-local language code, TitleEN "Concert" and Title "Konsert", the
            // title is "Concert". With TitleEN blank, it is "Konsert". A null DTO gives empty
            // strings for both properties.
            return new NoteViewModel
            {
                Title = (!isLocalLanguage && !string.IsNullOrWhiteSpace(eventPlanDto?.TitleEN) ? eventPlanDto.TitleEN : eventPlanDto?.Title) ?? string.Empty,
                Url = eventPlanDto?.Notes ?? string.Empty,
            };
        }
    }
}
