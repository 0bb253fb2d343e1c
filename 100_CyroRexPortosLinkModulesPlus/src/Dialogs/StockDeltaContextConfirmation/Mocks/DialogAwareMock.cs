/*
 * Gives sample view models a minimal IDialogAware implementation: the title defaults to the text
 * "Title", closing is always allowed, and opening or closing the dialog does nothing.
 */
using System;
using Prism.Services.Dialogs;

namespace CyroRex.Portos.Link.Modules.Plus.Dialogs.StockDeltaContextConfirmation.Mocks
{
    internal abstract class DialogAwareMock : IDialogAware
    {
        public string Title { get; protected set; } = nameof(Title);

        public event Action<IDialogResult>? RequestClose;

        public bool CanCloseDialog()
        {
            return true;
        }

        public void OnDialogClosed()
        {
        }

        public void OnDialogOpened(IDialogParameters parameters)
        {
        }
    }
}
