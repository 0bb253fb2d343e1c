using Prism.Services.Dialogs;
using System;

namespace CyroRex.PrismWpfApp.Modules.Interactivity.ViewModels.Mocks;

/// <summary>
/// Base for design-time view models: a fixed title, closing always allowed and lifecycle calls
/// ignored.
/// </summary>
internal abstract class DialogAwareMock : IDialogAware
{
    protected DialogAwareMock()
    {
    }

    public string Title { get; protected set; } = "Title";

    /// <summary>
    /// Never raised; a designer never closes the sample.
    /// </summary>
    public event Action<IDialogResult> RequestClose;

    public bool CanCloseDialog() => true;

    public void OnDialogClosed()
    {
    }

    public void OnDialogOpened(IDialogParameters parameters)
    {
    }
}
