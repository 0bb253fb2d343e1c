using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;

namespace CyroRex.PrismWpfApp.Modules.Interactivity.ViewModels.Mocks;

internal class PromptDialogViewModelMock : DialogAwareMock, IPromptDialogViewModel
{
    public PromptDialogViewModelMock()
    {
        Value = "John";
        ValuePrefix = "Mr.";
        ValuePostfix = "Jr.";
        // Plain text entry rather than password entry.
        IsPassword = false;
        Title = "Greetings!";
        Message = "What is your name?";
        ConfirmationActionName = "Say hello";
        CancelActionName = "Cancel";
    }

    /// <summary>
    /// Only Value has a setter, so it alone can be edited; every other member is fixed after
    /// construction.
    /// </summary>
    public string Value { get; set; }
    public string ValuePrefix {get;}
    public string ValuePostfix {get;}
    public bool IsPassword {get;}
    public string Message {get;}
    public string ConfirmationActionName {get;}
    public string CancelActionName {get;}
}
