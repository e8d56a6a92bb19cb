using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using AldaVan.Onstage.Core;
using Onstage.Host;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AldaVan.Onstage.Tests
{
    /// <summary>Drives the real App through the host stand-in, as a person using the phone would.</summary>
    static class Driver
    {
        public static readonly Phone Phone = new Phone();
        public static readonly string ServerAddress = StartServer();

        /// <summary>A device position in Kraków, near the first events of the server's data.</summary>
        public static readonly Location Krakow = new Location(50.06, 19.94);

        static string StartServer()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            global::Onstage.EventsServer.Server.Start(port);
            return "http://127.0.0.1:" + port;
        }

        /// <summary>Starts the app as the platform head does, on a device whose data folder is given or new.</summary>
        public static App Start(string deviceDirectory = null, Action device = null)
        {
            Emulator.DataDirectory = deviceDirectory ?? Path.Combine(Path.GetTempPath(), "onstage-tests-" + Guid.NewGuid().ToString("N"));
            Preferences.Set("ApiEndpoint", ServerAddress);
            Emulator.Position = Krakow;
            Emulator.LastKnownPosition = null;
            Emulator.LocationEnabled = true;
            Emulator.NetworkAccess = NetworkAccess.Internet;
            Emulator.PermissionAnswer = _ => PermissionStatus.Granted;
            Permissions.Reset();
            Emulator.UndeclaredPermissions.Clear();
            lock (Phone.Dialogs) Phone.Dialogs.Clear();
            lock (Phone.Unhandled) Phone.Unhandled.Clear();
            lock (Emulator.Requests) Emulator.Requests.Clear();
            Phone.AnswerDialog = dialog => dialog.Buttons.FirstOrDefault();
            device?.Invoke();
            var app = Phone.Invoke(() => new App());
            Phone.Invoke(app.SendStart);
            WaitFor(() => app.MainPage != null);
            return app;
        }

        /// <summary>Starts a device that has already been through onboarding; device sets up what it reports.</summary>
        public static App StartPastOnboarding(Action device = null)
        {
            var directory = Path.Combine(Path.GetTempPath(), "onstage-tests-" + Guid.NewGuid().ToString("N"));
            Emulator.DataDirectory = directory;
            Preferences.Set("ShowOnboarding", false);
            return Start(directory, device);
        }

        /// <summary>Waits until the probe gives a value (not null, not false), letting the UI thread run.</summary>
        public static T WaitFor<T>(Func<T> probe, int seconds = 15)
        {
            var until = DateTime.UtcNow.AddSeconds(seconds);
            while (true)
            {
                var value = Phone.Invoke(probe);
                if (value is bool flag ? flag : value != null) return value;
                Assert.True(DateTime.UtcNow < until, "Timed out waiting on the app.");
                Thread.Sleep(50);
            }
        }

        public static TPage WaitForPage<TPage>() where TPage : Page => WaitFor(() => Phone.ShownPage as TPage);

        /// <summary>The visible elements under root, list rows included, that are of type T and match.</summary>
        public static List<T> FindAll<T>(Element root, Func<T, bool> match = null) where T : Element =>
            Phone.Invoke(() => Phone.Views(root).OfType<T>().Where(e => match == null || match(e)).ToList());

        public static T Find<T>(Element root, Func<T, bool> match = null) where T : Element => FindAll(root, match).First();

        /// <summary>Taps a view (or the nearest of its parents that reacts to a tap), as a finger does.</summary>
        public static void Tap(View view) => Phone.Invoke(() => Phone.Tap(view));

        /// <summary>Waits for the app to show a dialog with the given title (and message, when given).</summary>
        public static Dialog WaitForDialog(string title, string message = null) => WaitFor(() =>
        {
            lock (Phone.Dialogs) return Phone.Dialogs.LastOrDefault(d => d.Title == title && (message == null || d.Message == message));
        });
    }
}
