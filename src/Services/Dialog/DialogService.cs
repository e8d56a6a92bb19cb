/*
 * Shows modal alerts on the application's current MainPage by wrapping Page.DisplayAlert. The
 * info, error and confirmation variants take their titles and button labels from the Translations
 * resources. Each method awaits the alert, so its task completes only once the user dismisses it.
 * Exceptions go to AsyncErrorHandler and are rethrown.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AldaVan.Onstage.Core.Services.Dialog
{
    public class DialogService : IDialogService
    {
        /// <summary>
        /// Read anew on every call, so alerts follow MainPage after it is replaced. If
        /// Application.Current or MainPage is null, the resulting exception is raised inside the
        /// try and goes through the catch.
        /// </summary>
        private static Page _mainPage => Xamarin.Forms.Application.Current.MainPage;

        public async Task DisplayInfoAlertAsync(string message)
        {
            try
            {
                await _mainPage.DisplayAlert(AldaVan.Onstage.Resources.Translations.Info, message, AldaVan.Onstage.Resources.Translations.Ok);
            }
            catch (Exception ex)
            {
                AldaVan.Onstage.Core.Helpers.AsyncErrorHandler.HandleException(ex);

                throw;
            }
        }

        public async Task DisplayErrorAlertAsync(string message)
        {
            try
            {
                await _mainPage.DisplayAlert(AldaVan.Onstage.Resources.Translations.Error, message, AldaVan.Onstage.Resources.Translations.Ok);
            }
            catch (Exception ex)
            {
                AldaVan.Onstage.Core.Helpers.AsyncErrorHandler.HandleException(ex);

                throw;
            }
        }

        /// <summary>
        /// The caller supplies the title; only the single button label comes from the Ok
        /// translation.
        /// </summary>
        public async Task DisplayCustomAlertAsync(string title, string message)
        {
            try
            {
                await _mainPage.DisplayAlert(title, message, AldaVan.Onstage.Resources.Translations.Ok);
            }
            catch (Exception ex)
            {
                AldaVan.Onstage.Core.Helpers.AsyncErrorHandler.HandleException(ex);

                throw;
            }
        }

        public async Task DisplayCustomAlertAsync(string title, string message, string confirm)
        {
            try
            {
                await _mainPage.DisplayAlert(title, message, confirm);
            }
            catch (Exception ex)
            {
                AldaVan.Onstage.Core.Helpers.AsyncErrorHandler.HandleException(ex);

                throw;
            }
        }

        /// <summary>
        /// Confirm is the accept button and Cancel the cancel button. DisplayAlert's result is true
        /// when Confirm is tapped and false for Cancel.
        /// </summary>
        public async Task<bool> DisplayConfirmationAlertAsync(string title, string message)
        {
            try
            {
                return await _mainPage.DisplayAlert(title, message, AldaVan.Onstage.Resources.Translations.Confirm, AldaVan.Onstage.Resources.Translations.Cancel);
            }
            catch (Exception ex)
            {
                AldaVan.Onstage.Core.Helpers.AsyncErrorHandler.HandleException(ex);

                throw;
            }
        }

        /// <summary>
        /// Both button labels come from the caller, and true means the accept button was tapped.
        /// </summary>
        public async Task<bool> DisplayConfirmationAlertAsync(string title, string message, string accept, string cancel)
        {
            try
            {
                return await _mainPage.DisplayAlert(title, message, accept, cancel);
            }
            catch (Exception ex)
            {
                AldaVan.Onstage.Core.Helpers.AsyncErrorHandler.HandleException(ex);

                throw;
            }
        }

    }
}
