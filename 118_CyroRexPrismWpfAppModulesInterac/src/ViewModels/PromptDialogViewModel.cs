/*
 * Backs a text prompt. On open it reads the password flag and PromptOptions, hands the caller's
 * value-checking delegate to the validator and loads the initial text. On OK it writes the entered
 * text into the dialog parameters. Validation runs the delegate on Value: a null or empty return
 * means valid, and any other string is the error message.
 */
using CyroRex.PrismWpfApp.Core.Validation;
using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;
using Prism.Services.Dialogs;
using FluentValidation;

namespace CyroRex.PrismWpfApp.Modules.Interactivity.ViewModels;

internal sealed class PromptDialogViewModel :
    PromptDialogViewModelBase,
    IPromptDialogViewModel
{
    private string value;
    private bool isPassword;

    public PromptDialogViewModel() : base(PromptDialogViewModelValidator.Instance)
    {
        // A typed reference to the same static instance passed to the base, kept so that
        // SetValueValidator can be called on it.
        Validator = PromptDialogViewModelValidator.Instance;
        value = null;
    }

    private PromptDialogViewModelValidator Validator { get; }

    public string Value 
    {
        get => value;
        set => SetProperty(ref this.value, value);
    }

    public bool IsPassword
    {
        get => isPassword;
        private set => SetProperty(ref isPassword, value);
    }

    public override void OnDialogOpened(IDialogParameters parameters)
    {
        base.OnDialogOpened(parameters);

        IsPassword = parameters.GetIsPassword();

        var options = parameters.GetOptions<PromptOptions>();

        // The validator instance is static and shared, so this delegate replaces whichever one was
        // set by an earlier open.
        Validator.SetValueValidator(options.ValueValidator);

        // A null initial value becomes an empty string.
        Value = options.InitialValue ?? "";
    }

    protected override void OnDialogClosing(ButtonResult buttonResult, IDialogParameters dialogParameters)
    {
        base.OnDialogClosing(buttonResult, dialogParameters);

        if (buttonResult == ButtonResult.OK)
        {
            // Only OK stores the text; other results leave the parameters unchanged.
            dialogParameters.SetPromptValue(Value);
        }
    }

    private class PromptDialogViewModelValidator : ValidatorBase<PromptDialogViewModel>
    {
        public static readonly PromptDialogViewModelValidator Instance = new PromptDialogViewModelValidator();

        private PromptValueValidator valueValidator;

        public PromptDialogViewModelValidator()
        {
            // The message lambda calls the delegate again for the failing value and returns its
            // error text.
            RuleFor(m => m.Value)
                .Must(value => ValidateValue(value, out _))
                .WithMessage((m, v) => ValidateValue(v, out var error) ? "" : error);
        }

        public void SetValueValidator(PromptValueValidator valueValidator)
        {
            this.valueValidator = valueValidator;
        }

        private bool ValidateValue(string value, out string errorMessage)
        {
            // With no delegate set, errorMessage is null and every value passes. A delegate that
            // returns "Required" for "" makes the empty string fail with that message.
            errorMessage = valueValidator?.Invoke(value);
            return string.IsNullOrEmpty(errorMessage);
        }
    }
}
