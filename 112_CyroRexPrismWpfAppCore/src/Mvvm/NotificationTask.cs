/*
 * The variant without a result: the base class runs the task and tracks its state.
 */
namespace CyroRex.PrismWpfApp.Core.Mvvm;

public class NotificationTask
    : NotificationTaskBase<Task>
{
    public NotificationTask(Func<CancellationToken, Task> taskFactory)
        : base(taskFactory)
    {
    }
}
