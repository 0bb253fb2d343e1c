/*
 * Register token states: initialization and processing each have an in-progress, a failed and a
 * done value, plus Canceled and Faulted.
 */
namespace WellaLio.Core.Data
{
    public enum RegisterState
    {
        Created,
        Initializing,
        InitializeFailed,
        Initialized,
        Processing,
        ProcessFailed,
        Processed,
        Canceled,
        Faulted
    }
}
