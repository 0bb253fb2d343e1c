/*
 * Base view model for Prism dialogs that adds a title, validation-aware closing and a close
 * command. Close and CloseDialogCommand both go through CanCloseDialog. Before raising
 * RequestClose with the result, they give subclasses a fresh parameter set through
 * OnDialogClosing. Results for which IsPositive is false can always close; others are blocked
 * while HasErrors is true.
 */
using System;
using CyroRex.PrismWpfApp.Core.Mvvm;
using CyroRex.PrismWpfApp.Core.Validation;
using Prism.Commands;
using Prism.Services.Dialogs;

namespace CyroRex.PrismWpfApp.Core.Dialogs;

public abstract class DialogViewModelBase : ViewModelBase, IDialogAware
{
    private string title;

    public event Action<IDialogResult> RequestClose;

    public DialogViewModelBase(string title)
        : this(title, null)
    {
    }

    public DialogViewModelBase(IValidator validator)
        : this("", validator)
    {
    }

    public DialogViewModelBase(
        string title = "",
        IValidator validator = null)
        : base(validator)
    {
        // A null title throws; the validator-only constructor passes an empty string instead.
        this.title = title ?? throw new ArgumentNullException(nameof(title));

        // A null command argument is treated as ButtonResult.None, and ObservesErrorsChanged links
        // the command to this view model's error changes.
        CloseDialogCommand = new DelegateCommand<ButtonResult?>(
            Close,
            CanCloseDialog)
            .ObservesErrorsChanged(this);
    }

    public string Title
    {
        get => title;
        protected set => SetProperty(ref title, value);
    }

    public DelegateCommand<ButtonResult?> CloseDialogCommand { get; }

    public void Close(ButtonResult? buttonResult = ButtonResult.None)
    {
        var buttonResultValue = buttonResult ?? ButtonResult.None;
        if (CanCloseDialog(buttonResultValue))
        {
            // A new set is built on each close, so parameters added by OnDialogClosing reach only
            // this result.
            DialogParameters? dialogParameters = new DialogParameters();
            OnDialogClosing(buttonResultValue, dialogParameters);
            RaiseRequestClose(buttonResultValue, dialogParameters);
        }
    }

    /// <summary>
    /// Prism's own check uses None, which the overload below allows whenever None is not positive.
    /// </summary>
    bool IDialogAware.CanCloseDialog() => CanCloseDialog(ButtonResult.None);

    public bool CanCloseDialog(ButtonResult? buttonResult) => CanCloseDialog(buttonResult ?? ButtonResult.None);

    protected virtual bool CanCloseDialog(ButtonResult buttonResult)
    {
        if (!buttonResult.IsPositive())
            return true;

        return !HasErrors;
    }

    protected virtual void OnDialogClosing(
        ButtonResult buttonResult,
        IDialogParameters dialogParameters)
    {
    }

    private void RaiseRequestClose(ButtonResult buttonResult, IDialogParameters dialogParameters)
    {
        if (dialogParameters == null)
        {
            throw new ArgumentNullException(nameof(dialogParameters));
        }
        var dialogResult = new DialogResult(buttonResult, dialogParameters);
        RequestClose?.Invoke(dialogResult);
    }

    public virtual void OnDialogClosed()
    {
    }

    public virtual void OnDialogOpened(IDialogParameters parameters)
    {
    }
}
