/*
 * Opens URLs in the system-preferred browser, tinted with the app's theme colors. The constructor
 * reads the two colors once from the current Xamarin.Forms application's resources, so that
 * application and both resource keys must exist before this service is built.
 */
using AldaVan.Onstage.Core.Exceptions;
using AldaVan.Onstage.Core.Helpers;
using System;
using System.Drawing;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace AldaVan.Onstage.Core.Services.WebBrowser
{
    public class WebBrowserService : IWebBrowserService
    {
        private readonly Color _preferredControlColor;
        private readonly Color _preferredToolbarColor;

        /// <summary>
        /// A new options object is built on each access, so launches share no options instance.
        /// </summary>
        private BrowserLaunchOptions DefaultOptions => new BrowserLaunchOptions
        {
            LaunchMode = BrowserLaunchMode.SystemPreferred,
            PreferredControlColor = _preferredControlColor,
            PreferredToolbarColor = _preferredToolbarColor
        };

        public async Task OpenInBrowser(string url)
        {
            try
            {
                try
                {
                    await Browser.OpenAsync(new UriBuilder(url).Uri, DefaultOptions);
                }
                catch (UriFormatException ex)
                {
                    // A malformed URL becomes an AppException with URL_INVALID; the outer catch
                    // reports this and any other failure to AsyncErrorHandler, then rethrows.
                    throw new AppException(ExceptionCode.URL_INVALID, ex.Message);
                }
            }
            catch (Exception e)
            {
                AsyncErrorHandler.HandleException(e);
                throw;
            }
        }

        public WebBrowserService()
        {
            // The resource is unboxed as a Xamarin.Forms color, then converted to the
            // System.Drawing.Color the launch options take.
            _preferredControlColor = (Color)(Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["PrimaryTextColor"];
            _preferredToolbarColor = (Color)(Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["BackgroundColor"];
        }
    }
}
