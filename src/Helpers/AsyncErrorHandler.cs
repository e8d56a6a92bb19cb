using System;
using Microsoft.AppCenter.Crashes;

namespace AldaVan.Onstage.Core.Helpers
{
    public static class AsyncErrorHandler
    {
        /// <summary>
        /// Reports the exception to crash reporting; callers rethrow it themselves.
        /// </summary>
        public static void HandleException(Exception exception) => Crashes.TrackError(exception);
    }
}
