using CyroRex.PrismWpfApp.Core.Mvvm;
using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;

namespace CyroRex.PrismWpfApp.Modules.Interactivity.ViewModels.Mocks;

internal class NumericPromptDialogViewModelMock : DialogAwareMock, INumericPromptDialogViewModel
{
    public NumericPromptDialogViewModelMock()
    {
        // The BindableNumber starts at 15, and no minimum, maximum or decimal limit is assigned to
        // it here.
        Value = new BindableNumber() { NumericValue = 15 };
        ValuePrefix = "I'm";
        ValuePostfix = "years old.";
        Title = "Greetings!";
        Message = "How old are you?";
        ConfirmationActionName = "Say hello";
        CancelActionName = "Cancel";
    }

    public BindableNumber Value { get; }

    public string ValuePrefix { get; }

    public string ValuePostfix { get; }

    public string Message { get; }

    public string ConfirmationActionName { get; }

    public string CancelActionName { get; }
}
