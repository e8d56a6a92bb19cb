// Stand-in for Microsoft.AppCenter (analytics and crash reports): writes each event and error to the console.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        /// <summary>
        /// appSecret is ignored and nothing leaves the machine, whereas the real SDK uses the
        /// secret to send data to App Center.
        /// </summary>
        public static void Start(string appSecret, params Type[] services) =>
            Console.WriteLine("[appcenter] started " + string.Join(", ", services.Select(s => s.Name)));
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null) =>
            Console.WriteLine($"[analytics] {name}" + (properties == null ? "" : " " + string.Join(", ", properties.Select(p => $"{p.Key}={p.Value}"))));
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null) =>
            Console.WriteLine($"[crashes] {exception.GetType().Name}: {exception.Message}");
    }
}
