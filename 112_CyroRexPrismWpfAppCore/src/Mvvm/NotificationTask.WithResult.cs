/*
 * Adds a typed result to the notifying task wrapper. The base class runs the task and calls the
 * before and after hooks, and these overrides re-announce Result and, on success, raise
 * ValueLoaded with the value.
 */
using Prism.Mvvm;

using System.Runtime.CompilerServices;

namespace CyroRex.PrismWpfApp.Core.Mvvm;

public class NotificationTask<TResult> : NotificationTaskBase<Task<TResult>>, INotificationTask<TResult>
{
    public event EventHandler<TResult>? ValueLoaded;

    public NotificationTask(Func<CancellationToken, Task<TResult>> taskFactory)
        : base(taskFactory)
    {
    }

    protected override void OnBeforeValueLoaded()
    {
        base.OnBeforeValueLoaded();
        // Result reads whichever task is current and gives default unless that task ran to
        // completion.
        RaisePropertyChanged(nameof(Result));
    }

    protected override void OnAfterValueLoaded()
    {
        base.OnAfterValueLoaded();
        RaisePropertyChanged(nameof(Result));
        if (IsCompletedSucessfully)
        {
            var result = GetResultOrThrow();
            ValueLoaded?.Invoke(this, result);
        }
    }

    #region Task members

    public TResult? Result
    {
        get
        {
            var t = InternalTask;
            if (t != null && t.Status == TaskStatus.RanToCompletion)
            {
                return t.Result;
            }
            return default;
        }
    }

    /// <summary>
    /// Unlike Result, which falls back to default, this throws if no task exists or if it faulted,
    /// was canceled or has not finished.
    /// </summary>
    public TResult GetResultOrThrow()
    {
        var t = InternalTask;
        if (t == null || t.Status != TaskStatus.RanToCompletion)
        {
            throw new InvalidOperationException("Data cannot be accessed. Task did not ran to completion.");
        }
        return t.Result;
    }

    #endregion Task members
}
