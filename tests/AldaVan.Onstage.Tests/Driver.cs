using System;
using System.IO;
using System.Linq;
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

        /// <summary>Starts the app as the platform head does, on a device whose data folder is given or new.</summary>
        public static App Start(string deviceDirectory = null)
        {
            Emulator.DataDirectory = deviceDirectory ?? Path.Combine(Path.GetTempPath(), "onstage-tests-" + Guid.NewGuid().ToString("N"));
            Phone.AnswerDialog = dialog => dialog.Buttons.FirstOrDefault();
            var app = Phone.Invoke(() => new App());
            Phone.Invoke(app.SendStart);
            WaitFor(() => app.MainPage != null);
            return app;
        }

        /// <summary>Starts a device that has already been through onboarding.</summary>
        public static App StartPastOnboarding()
        {
            var directory = Path.Combine(Path.GetTempPath(), "onstage-tests-" + Guid.NewGuid().ToString("N"));
            Emulator.DataDirectory = directory;
            Preferences.Set("ShowOnboarding", false);
            return Start(directory);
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
    }
}
