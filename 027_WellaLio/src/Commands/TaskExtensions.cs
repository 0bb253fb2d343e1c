/*
 * Reports whether a task finishes within a timeout, without cancelling or awaiting it further.
 */
namespace Commands;

internal static class TaskExtensions
{
    public static async Task<bool> WaitWithTimeoutAsync(Task task, TimeSpan timeout)
    {
        var hasCompleted = await Task.WhenAny(task, Task.Delay(timeout)).ConfigureAwait(false) == task;

        return hasCompleted;
    }
}
