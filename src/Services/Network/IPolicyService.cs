/*
 * Declares one factory for a Polly AsyncRetryPolicy, with an optional retry count and an optional
 * function mapping an int to a TimeSpan.
 */
using System;
using Polly.Retry;

namespace AldaVan.Onstage.Core.Services.Network
{
    public interface IPolicyService
    {
        AsyncRetryPolicy CreateRetryPolicy(int? retryCount = null, Func<int, TimeSpan> sleepDurationProvider = null);
    }
}
