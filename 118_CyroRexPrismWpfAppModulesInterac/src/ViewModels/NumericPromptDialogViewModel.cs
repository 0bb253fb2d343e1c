/*
 * Backs a prompt that asks for a number. A BindableNumber holds the value and its limits, and when
 * its own errors change the dialog revalidates through a static validator whose single rule asks
 * the number whether it is valid. Opening copies the initial value, bounds and decimal limit from
 * NumericPromptOptions. Closing with OK writes the number back into the dialog parameters.
 */
using FluentValidation;
using CyroRex.PrismWpfApp.Core.Mvvm;
using CyroRex.PrismWpfApp.Core.Validation;
using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;
using Prism.Services.Dialogs;
using System.ComponentModel;

namespace CyroRex.PrismWpfApp.Modules.Interactivity.ViewModels;

internal sealed class NumericPromptDialogViewModel : PromptDialogViewModelBase, INumericPromptDialogViewModel
{
    public NumericPromptDialogViewModel() : base(NumericPromptDialogViewModelValidator.Instance)
    {
        Value = new BindableNumber();
        // Forwarding the number's error changes into Validate keeps dialog-level validation in
        // step with edits made inside BindableNumber.
        Value.ErrorsChanged += OnValueErrorsChanged;
    }

    public BindableNumber Value { get; }

    private void OnValueErrorsChanged(object sender, DataErrorsChangedEventArgs e)
    {
        Validate();
    }

    public override void OnDialogOpened(IDialogParameters parameters)
    {
        base.OnDialogOpened(parameters);

        var options = parameters.GetOptions<NumericPromptOptions>();

        Value.NumericValue = options.InitialValue;
        Value.MinValue = options.MinValue;
        Value.MaxValue = options.MaxValue;
        // With no MaxScale, MaxDecimalPlaces is 4; with MaxScale = 2 it is 2.
        Value.MaxDecimalPlaces = options.MaxScale ?? 4;
    }

    protected override void OnDialogClosing(ButtonResult buttonResult, IDialogParameters dialogParameters)
    {
        base.OnDialogClosing(buttonResult, dialogParameters);

        // Only OK returns a value; Cancel or any other result leaves the parameters without one.
        if (buttonResult == ButtonResult.OK)
        {
            dialogParameters.SetNumericPromptValue(Value.NumericValue);
        }
    }

    private class NumericPromptDialogViewModelValidator : ValidatorBase<NumericPromptDialogViewModel>
    {
        public static readonly NumericPromptDialogViewModelValidator Instance = new NumericPromptDialogViewModelValidator();

        public NumericPromptDialogViewModelValidator()
        {
            // The outcome rests entirely on what the number's IsValid reports.
            RuleFor(m => m.Value).Must(m => m.IsValid());
        }
    }
}
