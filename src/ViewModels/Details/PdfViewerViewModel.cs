/*
 * Shows a note's PDF in a modal. FromNoteViewModelAsync creates the viewer and passes the note to
 * InitializeAsync, which keeps it in _parameter before calling the base. LoadData, called later,
 * reads that parameter, fetches the note's URL as a stream and publishes the stream and the note's
 * title. A missing note, a blank URL, or a null or empty stream raises AppException PDF_INVALID.
 * So InitializeAsync must run before LoadData.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Input;
using AldaVan.Onstage.Core.Exceptions;
using AldaVan.Onstage.Core.Helpers;
using AldaVan.Onstage.Core.Services.Navigation;
using AldaVan.Onstage.Core.Services.Network;
using Xamarin.Forms;

namespace AldaVan.Onstage.Core.ViewModels.Details
{
    public class PdfViewerViewModel : BaseDetailViewModel
    {
        Stream _pdfStream;

        /// <summary>
        /// Holds whatever InitializeAsync received; LoadData accepts only a NoteViewModel here and
        /// treats anything else as invalid.
        /// </summary>
        object _parameter;

        ICommand _navigateBackCommand;

        public Stream PdfStream
        {
            get => _pdfStream;
            set => SetProperty(ref _pdfStream, value);
        }

        public ICommand NavigateBackCommand =>
            _navigateBackCommand ?? (_navigateBackCommand = new Command(OnNavigateBackCommand));

        public PdfViewerViewModel() : this(DependencyService.Resolve<INavigationService>())
        { }

        public PdfViewerViewModel(INavigationService navigationService)
            : base(navigationService)
        { }

        public override async Task InitializeAsync(object parameter)
        {
            try
            {
                // Stored before the base call, so the parameter is kept even when the base
                // initialisation throws.
                _parameter = parameter;
                await base.InitializeAsync(parameter);
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
                // Rethrown after reporting, so FromNoteViewModelAsync, and through it the caller
                // opening the note, sees the failure.
                throw;
            }
        }

        public async Task LoadData()
        {
            try
            {
                IsBusy = IsBusy = true;
                // Content stays hidden while the load runs.
                IsVisible = !IsBusy;

                // "as" yields null both for a non-note parameter and when InitializeAsync never
                // ran, and both cases reach the PDF_INVALID throw.
                var note = _parameter as NoteViewModel;

                if (note == null || string.IsNullOrWhiteSpace(note.Url))
                    throw new AppException(ExceptionCode.PDF_INVALID);

                // Closes the stream of a previous load and drops it, so repeated loads do not leave
                // streams open and a failed reload does not keep the closed one.
                PdfStream?.Close();
                PdfStream = null;

                var stream = await NetworkManager.Instance.FetchStream(note.Url);

                // A null or zero-length stream is rejected, and PdfStream stays null because it
                // was cleared above.
                if (stream == null || stream.Length == 0)
                    throw new AppException(ExceptionCode.PDF_INVALID);

                // Title is set only once a usable stream exists, so a failed load leaves the
                // previous title.
                Title = note.Title;
                PdfStream = stream;
            }
            catch (Exception ex)
            {
                // Reported and not rethrown: the caller is the page's OnAppearing, an async void.
                AsyncErrorHandler.HandleException(ex);
            }
            finally
            {
                // Cleared on failure too, so the screen never stays busy.
                IsBusy = false;
                IsVisible = !IsBusy;
            }
        }

        async void OnNavigateBackCommand()
        {
            await NavigationService.NavigateFromModalAsync();
        }

        public static async Task<PdfViewerViewModel> FromNoteViewModelAsync(NoteViewModel noteViewModel)
        {
            try
            {
                // Uses the parameterless constructor, so the navigation service is resolved from
                // DependencyService.
                var viewModel = new PdfViewerViewModel();
                await viewModel.InitializeAsync(noteViewModel);
                return viewModel;
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
                throw;
            }
        }
    }
}
