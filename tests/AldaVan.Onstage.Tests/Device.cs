using System;
using System.IO;

namespace AldaVan.Onstage.Tests
{
    /// <summary>Points the device stand-in at a new, empty data folder for this test run.</summary>
    static class Device
    {
        static bool _done;

        public static void UseFreshDataDirectory()
        {
            if (_done) return;
            _done = true;
            Xamarin.Essentials.Emulator.DataDirectory = Path.Combine(Path.GetTempPath(), "onstage-tests-" + Guid.NewGuid().ToString("N"));
        }
    }
}
