namespace WellaLio.Core.Data
{
    /// <summary>
    /// A queue that raises QueueChanged after each enqueue, dequeue and clear.
    /// </summary>
    public interface IObservableQueue : IQueue, INotifyQueueChanged
    {
    }

    /// <summary>
    /// The typed form of <see cref="IObservableQueue"/>.
    /// </summary>
    public interface IObservableQueue<T> : IQueue<T>, IReadOnlyObservableQueue<T>
    {
    }
}
