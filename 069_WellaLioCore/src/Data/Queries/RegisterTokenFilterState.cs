namespace WellaLio.Core.Data.Queries
{
    /// <summary>
    /// Provides queue process filtering for <see cref="RegisterState"/> values
    /// </summary>
    public enum RegisterTokenFilterState
    {
        Created,
        Initializing,
        InitializeFailed,
        Initialized,
        Processing,
        ProcessFailed,
        Processed,
        Canceled,
        Faulted,
        Unprocessed
    }
}
