/*
 * Backs a single-choice dialog. Opening copies the title and captions from SelectionDialogOptions,
 * refills the observable Options list and selects the first preselected entry. Every change of
 * SelectedItem reruns validation, whose one rule requires a selection. Closing with OK and a
 * selection stores it in the dialog parameters. After close the list and selection are cleared, so
 * the instance starts empty when opened again.
 */
using CyroRex.Collections.Extensions;
using CyroRex.PrismWpfApp.Core.Dialogs;
using CyroRex.PrismWpfApp.Core.Validation;
using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;
using CyroRex.PrismWpfApp.Modules.Interactivity.Resources;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using FluentValidation;

namespace CyroRex.PrismWpfApp.Modules.Interactivity.ViewModels;

internal sealed class SelectionDialogViewModel : DialogViewModelBase,
    ISelectionDialogViewModel
{
    private SelectOption selectedItem;
    private string confirmationActionName;
    private string cancelActionName;

    public SelectionDialogViewModel() : base(validator: SelectionDialogViewModelValidator.Instance)
    {
        confirmationActionName = UIMessages.DefaultConfirmationActionName;
        cancelActionName = UIMessages.DefaultCancelActionName;

        // Created once and refilled on each open, so bindings to this collection stay attached.
        Options = new ObservableCollection<SelectOption>();
    }

    public string ConfirmationActionName
    {
        get => confirmationActionName;
        private set => SetProperty(ref confirmationActionName, value);
    }

    public string CancelActionName
    {
        get => cancelActionName;
        private set => SetProperty(ref cancelActionName, value);
    }

    public ObservableCollection<SelectOption> Options { get; }

    /// <summary>
    /// The interface asks for IList; this explicit member returns the same observable collection.
    /// </summary>
    IList<SelectOption> ISelectionDialogViewModel.Options => Options;

    public SelectOption SelectedItem
    {
        get => this.selectedItem;
        // Validate runs as the change callback, so the NotNull rule is checked again whenever the
        // selection changes.
        set => SetProperty(ref this.selectedItem, value, () => Validate());
    }

    public override void OnDialogOpened(IDialogParameters parameters)
    {
        base.OnDialogOpened(parameters);

        // The check comes after base.OnDialogOpened, so it guards only the reads below it.
        if (parameters == null)
        {
            throw new ArgumentNullException(nameof(parameters));
        }

        var options = parameters.GetOptions<SelectionDialogOptions>();

        Title = options.Title;
        // Here only null or empty captions fall back to the defaults; a whitespace caption is
        // kept.
        ConfirmationActionName = string.IsNullOrEmpty(options.ConfirmationActionName)
            ? UIMessages.DefaultConfirmationActionName : options.ConfirmationActionName;
        CancelActionName = string.IsNullOrEmpty(options.CancelActionName)
            ? UIMessages.DefaultCancelActionName : options.CancelActionName;

        // Clearing first keeps entries from an earlier open from piling up.
        Options.Clear();
        Options.AddRange(options.Options);

        // Only the first preselected option is chosen: with options A, B (preselected) and C
        // (preselected), B is selected. With none preselected, SelectedItem is null and validation
        // reports "One option must be selected."
        SelectedItem = options.Options.FirstOrDefault(i => i.IsPreselected);
    }

    protected override void OnDialogClosing(ButtonResult buttonResult, IDialogParameters dialogParameters)
    {
        if (dialogParameters == null)
        {
            throw new ArgumentNullException(nameof(dialogParameters));
        }

        base.OnDialogClosing(buttonResult, dialogParameters);

        // OK with no selection stores nothing.
        if (buttonResult == ButtonResult.OK && SelectedItem != null)
        {
            dialogParameters.SetSelectedOption(SelectedItem);
        }
    }

    public override void OnDialogClosed()
    {
        base.OnDialogClosed();
        // Setting the selection to null also reruns Validate through the setter callback.
        Options.Clear();
        SelectedItem = null;
    }

    /// <summary>
    /// Validates through the interface type and reads SelectedItem only.
    /// </summary>
    private class SelectionDialogViewModelValidator : ValidatorBase<ISelectionDialogViewModel>
    {
        public static readonly SelectionDialogViewModelValidator Instance = new SelectionDialogViewModelValidator();

        public SelectionDialogViewModelValidator()
        {
            RuleFor(m => m.SelectedItem)
                .NotNull()
                .WithMessage("One option must be selected.");
        }
    }
}
