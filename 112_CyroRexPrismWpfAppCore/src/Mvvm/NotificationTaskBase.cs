using CyroRex.Threading.Tasks.Extensions;

using Nito.AsyncEx;

using Prism.Commands;
using Prism.Mvvm;

using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace CyroRex.PrismWpfApp.Core.Mvvm;

public abstract class NotificationTaskBase<TTask> : BindableBase, INotificationTask where TTask : Task
{
    public event EventHandler<Exception?>? Faulted;

    private TTask? task = null;
    private CancellationTokenSource? cts = null;
    private readonly Func<CancellationToken, TTask> taskFactory;
    private readonly AsyncLock taskLock;

    public NotificationTaskBase(Func<CancellationToken, TTask> taskFactory)
    {
        this.taskFactory = taskFactory ?? throw new ArgumentNullException(nameof(taskFactory));
        taskLock = new AsyncLock();

        RefreshCommand = new DelegateCommand(SafeLoadValueAsync, CanLoadValue)
            .ObservesProperty(() => IsRunning);
        CancelCommand = new DelegateCommand(Cancel, CanCancel)
            .ObservesProperty(() => IsRunning)
            .ObservesProperty(() => IsCancellationRequested);
    }

    protected override void OnPropertyChanged(PropertyChangedEventArgs args)
    {
        base.OnPropertyChanged(args);
        switch (args.PropertyName)
        {
            case nameof(InternalTask):
                {
                    RaisePropertyChanged(nameof(Exception));
                    RaisePropertyChanged(nameof(Status));
                    break;
                }
            case nameof(Status):
                {
                    RaisePropertyChanged(nameof(IsCreated));
                    RaisePropertyChanged(nameof(IsRunning));
                    RaisePropertyChanged(nameof(IsCanceled));
                    RaisePropertyChanged(nameof(IsFaulted));
                    RaisePropertyChanged(nameof(IsCompleted));
                    RaisePropertyChanged(nameof(IsCompletedSucessfully));
                    break;
                }
            case nameof(IsRunning):
                {
                    RaisePropertyChanged(nameof(IsNotRunning));
                    break;
                }
            case nameof(IsCanceled):
                {
                    RaisePropertyChanged(nameof(IsFaultedOrCanceled));
                    RaisePropertyChanged(nameof(IsNotCanceled));
                    break;
                }
            case nameof(IsFaulted):
                {
                    RaisePropertyChanged(nameof(IsFaultedOrCanceled));
                    RaisePropertyChanged(nameof(IsNotFaulted));
                    break;
                }
            case nameof(IsCompleted):
                {
                    RaisePropertyChanged(nameof(IsNotCompleted));
                    break;
                }
            case nameof(IsCompletedSucessfully):
                {
                    RaisePropertyChanged(nameof(IsNotCompletedSucessfully));
                    break;
                }

            case nameof(Exception):
                {
                    RaisePropertyChanged(nameof(HasException));
                    break;
                }
        }
    }

    #region Commands

    public DelegateCommand RefreshCommand { get; }
    public DelegateCommand CancelCommand { get; }

    System.Windows.Input.ICommand INotificationTask.RefreshCommand => RefreshCommand;

    System.Windows.Input.ICommand INotificationTask.CancelCommand => CancelCommand;

    #endregion Commands

    #region Task members

    public TTask? InternalTask
    {
        get { return task; }
        private set { SetProperty(ref task, value); }
    }

    public TaskStatus Status => InternalTask?.Status ?? TaskStatus.Created;

    public bool IsCreated => Status == TaskStatus.Created;

    public bool IsRunning => Status == TaskStatus.Running ||
                             Status == TaskStatus.WaitingForChildrenToComplete ||
                             Status == TaskStatus.WaitingToRun ||
                             Status == TaskStatus.WaitingForActivation;

    public bool IsNotRunning => !IsRunning;

    public bool IsCompleted => Status == TaskStatus.RanToCompletion ||
                               Status == TaskStatus.Faulted ||
                               Status == TaskStatus.Canceled;

    public bool IsNotCompleted => !IsCompleted;

    public bool IsCanceled => Status == TaskStatus.Canceled;

    public bool IsNotCanceled => !IsCanceled;

    public bool IsFaulted => Status == TaskStatus.Faulted;

    public bool IsNotFaulted => !IsFaulted;

    public bool IsFaultedOrCanceled => IsFaulted || IsCanceled;

    public bool IsCompletedSucessfully => Status == TaskStatus.RanToCompletion;

    public bool IsNotCompletedSucessfully => !IsCompletedSucessfully;

    public Exception? Exception => InternalTask?.Exception?.InnerException;

    public bool HasException => Exception != null;

    public bool IsCancellationRequested => cts?.IsCancellationRequested ?? false;

    /// <summary>
    /// Auto task invocator.
    /// </summary>
    /// <param name="runOnCompleted">If true run even if task is completed</param>
    /// <returns></returns>
    public Task RefreshAsync(bool runOnCompleted = true) =>
        LoadValueAsync(runOnCompleted);

    public void Cancel()
    {
        cts?.Cancel();
        RaisePropertyChanged(nameof(IsCancellationRequested));
    }

    #endregion Task members

    #region Private helpers

    private bool CanCancel()
    {
        return IsRunning && !IsCancellationRequested;
    }

    private async void SafeLoadValueAsync()
    {
        try
        {
            await LoadValueAsync().ConfigureAwait(true);
        }
        catch (Exception e)
        {
#if DEBUG
            Debug.WriteLine(e);
#else
                            // Ignore
#endif
        }
    }

    private async Task LoadValueAsync(bool runOnCompleted = true)
    {
        using var locker = await taskLock.LockAsync();

        if (Status == TaskStatus.RanToCompletion && !runOnCompleted)
        {
            return;
        }

        cts = new CancellationTokenSource();

        OnBeforeValueLoaded();

        InternalTask = taskFactory.Invoke(cts.Token);
        await InternalTask.OnCompleted(t =>
        {
            cts?.Dispose();
            cts = null;

            RaisePropertyChanged(nameof(Status));
            RaisePropertyChanged(nameof(Exception));
            RaisePropertyChanged(nameof(IsCancellationRequested));

            if (t.IsFaulted && t.Exception != null)
            {
                Faulted?.Invoke(this, t.Exception);
            }

            OnAfterValueLoaded();
        }).ConfigureAwait(true);
    }

    protected virtual void OnAfterValueLoaded()
    {
    }

    protected virtual void OnBeforeValueLoaded()
    {
    }

    private bool CanLoadValue()
    {
        return !IsRunning;
    }

    #endregion Private helpers
}
