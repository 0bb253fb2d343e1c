namespace WellaLio.Core.Data
{
    /// <summary>
    /// Describes the action that caused the <see cref="INotifyQueueChanged.QueueChanged"/>
    /// event.
    /// </summary>
    public enum NotifyQueueChangedAction
    {
        Enqueue,
        Dequeue,
        Reset
    }
}
