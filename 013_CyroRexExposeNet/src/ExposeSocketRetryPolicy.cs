/*
 * Picks the delay before each SignalR reconnect attempt from a fixed list of intervals.
 */
using CommunityToolkit.Diagnostics;
using Microsoft.AspNetCore.SignalR.Client;

namespace CyroRex.Expose.Net;

internal sealed class ExposeSocketRetryPolicy : IRetryPolicy
{
    internal ExposeSocketRetryPolicy(bool retry, params TimeSpan[] intervals)
    {
        Guard.IsNotNull(intervals);

        _retry = retry;
        _intervals = intervals;
    }

    public TimeSpan? NextRetryDelay(RetryContext retryContext)
    {
        // Returning null tells SignalR to stop reconnecting.
        if (!_retry || _intervals.Length == 0)
        {
            return null;
        }

        // Attempts past the list reuse its last entry: with intervals 1s, 3s and 5s, retry counts
        // 0, 1, 2 and 7 give 1s, 3s, 5s and 5s.
        var intervalIndex = (int)System.Math.Min(_intervals.Length - 1, retryContext.PreviousRetryCount);
        return _intervals[intervalIndex];
    }

    private readonly bool _retry;

    private readonly TimeSpan[] _intervals;
}
