using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;

namespace CyroRex.PrismWpfApp.Core.Mvvm;

/// <summary>
/// A task whose state a view binds to, with commands to run it again and to cancel it.
/// </summary>
public interface INotificationTask : INotifyPropertyChanged
{
    event EventHandler<Exception?>? Faulted;

    ICommand RefreshCommand { get; }

    ICommand CancelCommand { get; }

    TaskStatus Status { get; }

    bool IsRunning { get; }

    bool IsCompleted { get; }

    bool IsFaulted { get; }

    bool IsCanceled { get; }

    Exception? Exception { get; }

    Task RefreshAsync(bool runOnCompleted = true);

    void Cancel();
}

public interface INotificationTask<TResult> : INotificationTask
{
    event EventHandler<TResult>? ValueLoaded;

    TResult? Result { get; }
}
