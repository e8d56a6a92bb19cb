/*
 * Holds app-wide configuration constants and two settings read through Xamarin.Essentials
 * Preferences, which returns the supplied default when nothing is stored under the key.
 */
using Xamarin.Essentials;

namespace AldaVan.Onstage.Core
{
    public static class AppSettings
    {
        public const int RequestRetryCount = 3;

        private const string _authorizationHeader = "Ocp-Apim-Subscription-Key: YOUR_SUBSCRIPTION_KEY";

        private const string _defaultApiEndpoint = "https://api-gateway.example/eventapp/v1";

        /// <summary>
        /// The events API address: the stored "ApiEndpoint" preference, else the default.
        /// </summary>
        public static string ApiEndpoint => Preferences.Get(nameof(ApiEndpoint), _defaultApiEndpoint);

        public const string AuthorizationHeader = "Ocp-Apim-Subscription-Key: YOUR_SUBSCRIPTION_KEY";

        public const string SyncfusionLicenseKey = "YOUR_SYNCFUSION_LICENSE_KEY";

        public const string AppCenteriOsKey = "YOUR_APPCENTER_IOS_KEY;";

        public const string AppCenterAndroidKey = "YOUR_APPCENTER_ANDROID_KEY;";

        public const string CanaryHeader = "Canary: false";

        /// <summary>
        /// Fixed at false, so ViewModelLocator registers the real wifi service rather than the
        /// mock.
        /// </summary>
        public static bool UseMockWifiService => false;

        /// <summary>
        /// Defaults to true, so onboarding shows until false is stored under the "ShowOnboarding"
        /// key.
        /// </summary>
        public static bool ShowOnboarding => Preferences.Get(nameof(ShowOnboarding), true);
    }
}
