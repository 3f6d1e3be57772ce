/*
 * Runs an operation until it returns a result that the retry condition does not reject, blocking
 * the calling thread with Thread.Sleep between attempts.
 */
using System;
using System.Threading;

namespace Prireto.Common.Core.Utils
{
    public static class RetryHelper
    {
        public static TResult Retry<TResult>(Func<TResult> operation, int maxRetryAttempts, TimeSpan retryInterval, Func<TResult, bool> retryCondition = null)
        {
            if (operation == null)
            {
                throw new ArgumentNullException(nameof(operation));
            }

            if (maxRetryAttempts <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(maxRetryAttempts), "Max retry attempts must be greater than zero.");
            }

            if (retryInterval.TotalMilliseconds <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(retryInterval), "Retry interval must be a positive TimeSpan.");
            }

            int attempt = 0;
            // maxRetryAttempts counts total calls, not retries: with 3, an operation that keeps
            // failing runs three times with two sleeps, and then InvalidOperationException is
            // thrown. A thrown exception and a result for which retryCondition returns true both
            // count as a failed attempt. Without a condition, any returned result ends the loop.
            while (true)
            {
                try
                {
                    var result = operation();
                    if (retryCondition == null || !retryCondition(result))
                    {
                        return result;
                    }
                }
                catch (Exception)
                {
                }

                attempt++;
                if (attempt >= maxRetryAttempts)
                {
                    throw new InvalidOperationException($"Max retry attempts ({maxRetryAttempts}) exceeded.");
                }

                Thread.Sleep(retryInterval);
            }
        }
    }
}
