/*
 * Stands in for the Wi-Fi check by always reporting a connection.
 */
namespace AldaVan.Onstage.Core.Services.Wifi
{
    public class MockWifiService : IWifiService
    {
        public bool ConnectedToWifi()
        {
            return true;
        }
    }
}
