/*
 * Declares async alert dialogs. Info and error alerts take only a message, and custom alerts add a
 * title and optional confirm text. Confirmation alerts return a bool and accept optional accept
 * and cancel labels.
 */
using System.Threading.Tasks;

namespace AldaVan.Onstage.Core.Services.Dialog
{
    public interface IDialogService
    {
        Task DisplayInfoAlertAsync(string message);

        Task DisplayErrorAlertAsync(string message);

        Task DisplayCustomAlertAsync(string title, string message);

        Task DisplayCustomAlertAsync(string title, string message, string confirm);

        Task<bool> DisplayConfirmationAlertAsync(string title, string message);

        Task<bool> DisplayConfirmationAlertAsync(string title, string message, string accept, string cancel);
    }
}
