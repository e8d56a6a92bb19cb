// Stand-in for Xamarin.Essentials: the device. The real package's build for this machine throws on every
// device call, so these members do the device's part on the host: preferences kept in a file, and network,
// position, permissions and the system apps (browser, mail, share, launcher) set and recorded through Emulator.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Xamarin.Essentials
{
    /// <summary>The emulator's controls: what the device reports, set by the host that runs the app.</summary>
    public static class Emulator
    {
        public static string DataDirectory { get; set; } =
            Environment.GetEnvironmentVariable("ONSTAGE_DEVICE_DIR") ?? Path.Combine(Path.GetTempPath(), "onstage-device");
        /// <summary>The position a location request finds now; null while the device has no fix.</summary>
        public static Location Position { get; set; }
        /// <summary>The device's cached fix: the last position a location request found.</summary>
        public static Location LastKnownPosition { get; set; }
        /// <summary>Whether the device's location services are on.</summary>
        public static bool LocationEnabled { get; set; } = true;
        public static NetworkAccess NetworkAccess { get; set; } = NetworkAccess.Internet;
        public static List<ConnectionProfile> Profiles { get; } = new List<ConnectionProfile> { ConnectionProfile.WiFi };
        public static Func<string, PermissionStatus> PermissionAnswer { get; set; } = _ => PermissionStatus.Granted;
        /// <summary>Permissions the app's manifest does not declare: asking for them throws, as on Android.</summary>
        public static HashSet<string> UndeclaredPermissions { get; } = new HashSet<string>();
        /// <summary>Every request handed to another app of the device, in order, as "App: detail".</summary>
        public static List<string> Requests { get; } = new List<string>();

        public static Task Record(string request)
        {
            lock (Requests) Requests.Add(request);
            Console.WriteLine("[device] " + request);
            return Task.CompletedTask;
        }
    }

    public static class Preferences
    {
        static readonly object Gate = new object();
        static string FilePath => Path.Combine(Emulator.DataDirectory, "preferences.json");

        static Dictionary<string, object> Load() => File.Exists(FilePath)
            ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath))
            : new Dictionary<string, object>();

        public static T Get<T>(string key, T defaultValue)
        {
            lock (Gate)
                return Load().TryGetValue(key, out var value) ? (T)Convert.ChangeType(value, typeof(T)) : defaultValue;
        }

        public static void Set<T>(string key, T value)
        {
            lock (Gate)
            {
                var values = Load();
                values[key] = value;
                Directory.CreateDirectory(Emulator.DataDirectory);
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(values));
            }
        }
    }

    public enum NetworkAccess { Unknown, None, Local, ConstrainedInternet, Internet }

    public enum ConnectionProfile { Unknown, Bluetooth, Cellular, Ethernet, WiFi }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess => Emulator.NetworkAccess;
        public static IEnumerable<ConnectionProfile> ConnectionProfiles => Emulator.Profiles.ToArray();
    }

    public class Location
    {
        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public enum GeolocationAccuracy { Default, Lowest, Low, Medium, High, Best }

    public class GeolocationRequest
    {
        public GeolocationRequest(GeolocationAccuracy accuracy, TimeSpan timeout)
        {
            DesiredAccuracy = accuracy;
            Timeout = timeout;
        }

        public GeolocationAccuracy DesiredAccuracy { get; set; }
        public TimeSpan Timeout { get; set; }
    }

    /// <summary>
    /// The device position, only with the location permission granted, as on a phone: a location request
    /// finds the current fix (and keeps it as the last known one), or fails with location services off.
    /// </summary>
    public static class Geolocation
    {
        static async Task EnsurePermission()
        {
            // Only reads the stored answer and never asks, so the app must call RequestAsync on
            // LocationWhenInUse first; Xamarin.Essentials requests the permission itself at this
            // point and throws only when it is refused.
            if (await new Permissions.LocationWhenInUse().CheckStatusAsync() != PermissionStatus.Granted)
                throw new PermissionException("LocationWhenInUse permission was not granted: " + PermissionStatus.Denied);
        }

        static async Task<Location> Position()
        {
            await EnsurePermission();
            if (!Emulator.LocationEnabled)
                throw new FeatureNotEnabledException("Location services are not enabled on device.");
            if (Emulator.Position != null) Emulator.LastKnownPosition = Emulator.Position;
            return Emulator.Position;
        }

        public static async Task<Location> GetLastKnownLocationAsync()
        {
            await EnsurePermission();
            return Emulator.LastKnownPosition;
        }

        public static Task<Location> GetLocationAsync() => Position();
        public static Task<Location> GetLocationAsync(GeolocationRequest request) => Position();
        /// <summary>
        /// The request's accuracy and timeout and the cancellation token are ignored, and the
        /// current fix (null with none) comes back at once, while Xamarin.Essentials honours the
        /// timeout and cancellation.
        /// </summary>
        public static Task<Location> GetLocationAsync(GeolocationRequest request, CancellationToken cancelToken) => Position();
    }

    public class FeatureNotSupportedException : NotSupportedException
    {
        public FeatureNotSupportedException(string message = null) : base(message) { }
    }

    public class FeatureNotEnabledException : InvalidOperationException
    {
        public FeatureNotEnabledException(string message = null) : base(message) { }
    }

    public class PermissionException : UnauthorizedAccessException
    {
        public PermissionException(string message) : base(message) { }
    }

    public enum PermissionStatus { Unknown, Denied, Disabled, Granted, Restricted }

    public static class Permissions
    {
        /// <summary>The user's answer, kept per permission once given, as a phone keeps it.</summary>
        static readonly Dictionary<string, PermissionStatus> Answers = new Dictionary<string, PermissionStatus>();

        public abstract class BasePermission
        {
            string Name => GetType().Name;

            void EnsureDeclared()
            {
                if (Emulator.UndeclaredPermissions.Contains(Name))
                    throw new PermissionException($"You need to declare the {Name} permission in the app's manifest.");
            }

            public Task<PermissionStatus> CheckStatusAsync()
            {
                EnsureDeclared();
                lock (Answers) return Task.FromResult(Answers.TryGetValue(Name, out var status) ? status : PermissionStatus.Unknown);
            }

            public Task<PermissionStatus> RequestAsync()
            {
                EnsureDeclared();
                var status = Emulator.PermissionAnswer(Name);
                lock (Answers) Answers[Name] = status;
                return Task.FromResult(status);
            }
        }

        public class LocationWhenInUse : BasePermission { }
        public class CalendarRead : BasePermission { }
        public class CalendarWrite : BasePermission { }

        /// <summary>Forgets the given answers, as reinstalling the app does.</summary>
        public static void Reset()
        {
            lock (Answers) Answers.Clear();
        }
    }

    public enum BrowserLaunchMode { SystemPreferred, External }

    public class BrowserLaunchOptions
    {
        public BrowserLaunchMode LaunchMode { get; set; }
        public System.Drawing.Color PreferredControlColor { get; set; }
        public System.Drawing.Color PreferredToolbarColor { get; set; }
    }

    public static class Browser
    {
        /// <summary>
        /// Opens nothing: it records the URI and ignores the launch options, where
        /// Xamarin.Essentials opens a browser.
        /// </summary>
        public static Task OpenAsync(Uri uri, BrowserLaunchOptions options) => Emulator.Record("Browser: " + uri.AbsoluteUri);
    }

    public static class Launcher
    {
        public static Task OpenAsync(Uri uri) => Emulator.Record("Launcher: " + uri.AbsoluteUri);
    }

    public enum EmailBodyFormat { PlainText, Html }

    public class EmailMessage
    {
        public string Subject { get; set; }
        public string Body { get; set; }
        public EmailBodyFormat BodyFormat { get; set; }
        public List<string> To { get; set; }
    }

    public static class Email
    {
        public static Task ComposeAsync(EmailMessage message) =>
            Emulator.Record($"Email: to {string.Join(";", message.To)} subject {message.Subject}");
    }

    public class ShareTextRequest
    {
        public string Subject { get; set; }
        public string Title { get; set; }
        public string Text { get; set; }
        public string Uri { get; set; }
    }

    public static class Share
    {
        public static Task RequestAsync(ShareTextRequest request) => Emulator.Record($"Share: {request.Text} {request.Uri}");
    }

    public static class AppInfo
    {
        /// <summary>
        /// Gives the host program's entry assembly version to three parts, not the version of an
        /// installed app package.
        /// </summary>
        public static string VersionString =>
            System.Reflection.Assembly.GetEntryAssembly()?.GetName().Version?.ToString(3) ?? "1.0.0";
    }

    public readonly struct DevicePlatform
    {
        readonly string _name;
        DevicePlatform(string name) => _name = name;
        public static DevicePlatform Android { get; } = new DevicePlatform("Android");
        public override string ToString() => _name;
    }

    public static class DeviceInfo
    {
        public static string Manufacturer => "Host";
        public static string Model => Environment.MachineName;
        /// <summary>
        /// Always Android, whatever the host runs, while Model and VersionString come from the host
        /// machine.
        /// </summary>
        public static DevicePlatform Platform => DevicePlatform.Android;
        public static string VersionString => Environment.OSVersion.VersionString;
    }
}
