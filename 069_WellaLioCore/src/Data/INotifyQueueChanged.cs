/*
 * Lets an object raise QueueChanged, through NotifyQueueChangedEventHandler, when its queue
 * changes.
 */
namespace WellaLio.Core.Data
{
    public interface INotifyQueueChanged
    {
        event NotifyQueueChangedEventHandler QueueChanged;
    }
}
