namespace WellaLio.Core.Data
{
    /// <summary>
    /// A queue that can be read and watched but not changed: QueueChanged reports every enqueue,
    /// dequeue and reset, and SyncRoot is the lock the queue's own members take.
    /// </summary>
    public interface IReadOnlyObservableQueue<T> : IReadOnlyQueue<T>, INotifyQueueChanged
    {
        object SyncRoot { get; }
    }
}
