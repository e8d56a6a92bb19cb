/*
 * Declares one void method that opens the app's settings.
 */
namespace AldaVan.Onstage.Core.Services.Settings
{
    public interface ISettingsService
    {
        void OpenAppSettings();
    }
}
