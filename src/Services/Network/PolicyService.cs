/*
 * Builds Polly retry policies for network calls. A failure is retried when it is a WebException or
 * a Refit ApiException with status 400, 401 or 500, waiting between attempts according to a
 * caller-supplied or default schedule.
 */
using System;
using System.Net;
using System.Net.Sockets;
using Polly;
using Polly.Retry;
using Refit;

namespace AldaVan.Onstage.Core.Services.Network
{
    //Provides logic to configure network policies and retry strategies to handle connection issues
    public class PolicyService : IPolicyService
    {
        private const int DefaultRetryCount = 3;
        private const double DefaultWaitTimeInSeconds = 2;

        public AsyncRetryPolicy CreateRetryPolicy(int? retryCount = null, Func<int, TimeSpan> sleepDurationProvider = null)
        {
            // Any other exception or status code fails at once, without a retry.
            var retryPolicy = Policy
                .Handle<WebException>()
                .Or<ApiException>(ex => ex.StatusCode == HttpStatusCode.BadRequest)
                .Or<ApiException>(ex => ex.StatusCode == HttpStatusCode.Unauthorized)
                .Or<ApiException>(ex => ex.StatusCode == HttpStatusCode.InternalServerError);
                
            return retryPolicy.WaitAndRetryAsync(retryCount ?? DefaultRetryCount, sleepDurationProvider ?? GetDefaultSleepDurationProvider);
        }

        private static TimeSpan GetDefaultSleepDurationProvider(int retryAttempt)
        {
            // Waits grow exponentially: attempts 1, 2 and 3 wait 2, 4 and 8 seconds, so the
            // default three retries add 14 seconds.
            return TimeSpan.FromSeconds(Math.Pow(DefaultWaitTimeInSeconds, retryAttempt));
        }
    }
}
