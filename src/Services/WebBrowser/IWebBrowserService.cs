/*
 * Declares one async method that takes a URL string to open in a browser.
 */
using System.Threading.Tasks;

namespace AldaVan.Onstage.Core.Services.WebBrowser
{
    public interface IWebBrowserService
    {
        Task OpenInBrowser(string url);
    }
}
