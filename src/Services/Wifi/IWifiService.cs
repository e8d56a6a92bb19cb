/*
 * Declares one synchronous method that returns a bool for the Wi-Fi connection check.
 */
namespace AldaVan.Onstage.Core.Services.Wifi
{
    public interface IWifiService
    {
        bool ConnectedToWifi();
    }
}
