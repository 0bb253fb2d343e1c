/*
 * Signature of QueueChanged handlers, which receive the sender and NotifyQueueChangedEventArgs.
 */
namespace WellaLio.Core.Data
{
    public delegate void NotifyQueueChangedEventHandler(object sender, NotifyQueueChangedEventArgs e);
}
