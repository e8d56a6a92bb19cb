/*
 * Reports Wi-Fi as connected when the current connection profiles from Xamarin.Essentials include
 * WiFi, even if other profiles are active as well.
 */
using System.Linq;
using Xamarin.Essentials;

namespace AldaVan.Onstage.Core.Services.Wifi
{
    public class WifiService : IWifiService
    {
        public bool ConnectedToWifi()
        {
            var profiles = Connectivity.ConnectionProfiles;

            if (profiles.Contains(ConnectionProfile.WiFi))
            {
                return true;
            }

            return false;
        }
    }
}
