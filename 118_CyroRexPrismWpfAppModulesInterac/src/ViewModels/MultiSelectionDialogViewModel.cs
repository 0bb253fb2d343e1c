/*
 * Multi-selection dialog view model. On open it loads the option list and the preselected items
 * from IMultiSelectionDialogOptions. Each change to SelectedItems re-runs validation against the
 * minimum count and the optional maximum count. Options can be reordered with the up and down
 * commands when reordering is enabled, and on OK the selected options are returned in their
 * current Options order. Both collections are cleared after the dialog closes, so a reused
 * instance starts empty.
 */
using FluentValidation;
using CyroRex.Collections.Extensions;
using CyroRex.PrismWpfApp.Core.Dialogs;
using CyroRex.PrismWpfApp.Core.Validation;
using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;
using CyroRex.PrismWpfApp.Modules.Interactivity.Resources;
using Prism.Commands;
using Prism.Services.Dialogs;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Input;

namespace CyroRex.PrismWpfApp.Modules.Interactivity.ViewModels;

internal sealed class MultiSelectionDialogViewModel : DialogViewModelBase, IMultiSelectionDialogViewModel
{
    private string confirmationActionName;
    private string cancelActionName;
    /// <summary>
    /// Null means there is no upper bound, and the maximum rule is skipped.
    /// </summary>
    private int? maxSelectedOptionsCount;
    private int minSelectedOptionsCount;
    private bool isReorderEnabled;

    public MultiSelectionDialogViewModel()
        : base(MultiSelectionDialogViewModelValidator.Instance)
    {
        confirmationActionName = UIMessages.DefaultConfirmationActionName;
        cancelActionName = UIMessages.DefaultCancelActionName;

        // Handlers are attached once here. The collections are cleared and refilled but never
        // replaced, so the subscriptions stay valid.
        Options = new ObservableCollection<SelectOption>();
        Options.CollectionChanged += OnOptionsCollectionChanged;

        SelectedItems = new ObservableCollection<SelectOption>();
        SelectedItems.CollectionChanged += OnSelectedItemsCollectionChanged;

        MoveItemUpCommand = new DelegateCommand<SelectOption>(OnMoveItemUp, CanMoveItemUp);
        MoveItemDownCommand = new DelegateCommand<SelectOption>(OnMoveItemDown, CanMoveItemDown);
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

    public int? MaxSelectedOptionsCount
    {
        get => maxSelectedOptionsCount;
        private set => SetProperty(ref maxSelectedOptionsCount, value);
    }

    public int MinSelectedOptionsCount
    {
        get => minSelectedOptionsCount;
        private set => SetProperty(ref minSelectedOptionsCount, value);
    }

    public ObservableCollection<SelectOption> Options { get; }
    IList<SelectOption> IMultiSelectionDialogViewModel.Options => Options;

    public ObservableCollection<SelectOption> SelectedItems { get; }

    public bool IsReorderEnabled
    {
        get => isReorderEnabled;
        private set => SetProperty(ref isReorderEnabled, value);
    }

    public DelegateCommand<SelectOption> MoveItemUpCommand { get; }
    public DelegateCommand<SelectOption> MoveItemDownCommand { get; }

    ICommand IMultiSelectionDialogViewModel.MoveItemUpCommand => MoveItemUpCommand;
    ICommand IMultiSelectionDialogViewModel.MoveItemDownCommand => MoveItemDownCommand;

    private void OnMoveItemUp(SelectOption obj)
    {
        MoveItem(obj, -1);
    }

    private bool CanMoveItemUp(SelectOption arg)
    {
        // The command is disabled for the first item. Because of short-circuit order, Options is
        // read only when reordering is on and an argument is given.
        return IsReorderEnabled && arg is not null && arg != Options.First();
    }

    private void OnMoveItemDown(SelectOption obj)
    {
        MoveItem(obj, 1);
    }

    private bool CanMoveItemDown(SelectOption arg)
    {
        return IsReorderEnabled && arg is not null && arg != Options.Last();
    }

    /// <summary>
    /// Shifts an item by indexDelta positions; for example, index 2 with delta -1 moves to index 1.
    /// Unknown items and moves past either end are ignored.
    /// </summary>
    private void MoveItem(SelectOption item, int indexDelta)
    {
        if (item is null || indexDelta == 0)
        {
            return;
        }

        var oldIndex = Options.IndexOf(item);
        var newIndex = oldIndex + indexDelta;

        if (oldIndex < 0 || newIndex < 0 || newIndex >= Options.Count)
        {
            return;
        }

        // Move raises a Move CollectionChanged, which refreshes the CanExecute state of both
        // commands through OnOptionsCollectionChanged.
        Options.Move(oldIndex, newIndex);
    }

    private void OnSelectedItemsCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        // Any add, remove or reset of selections re-validates, so count errors update as the user
        // picks.
        Validate();
    }

    private void OnOptionsCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        // Explicitly raise CanExecuteChanged on move operations, as these can't be detected by WPF
        if (e.Action == NotifyCollectionChangedAction.Move)
        {
            MoveItemUpCommand.RaiseCanExecuteChanged();
            MoveItemDownCommand.RaiseCanExecuteChanged();
        }
    }

    public override void OnDialogOpened(IDialogParameters parameters)
    {
        base.OnDialogOpened(parameters);

        var options = parameters.GetOptions<IMultiSelectionDialogOptions>();

        Title = options.Title;
        // Unlike the other dialogs, only null or empty names fall back here, so a whitespace-only
        // label is kept.
        ConfirmationActionName = string.IsNullOrEmpty(options.ConfirmationActionName) ? UIMessages.DefaultConfirmationActionName : options.ConfirmationActionName;
        CancelActionName = string.IsNullOrEmpty(options.CancelActionName) ? UIMessages.DefaultCancelActionName : options.CancelActionName;
        MaxSelectedOptionsCount = options.MaxSelectedOptionsCount;
        MinSelectedOptionsCount = options.MinSelectedOptionsCount;
        IsReorderEnabled = options.IsReorderEnabled;

        // Clearing before adding keeps options from an earlier opening from lingering.
        Options.Clear();
        Options.AddRange(options.Options);

        // Preselected items come from the caller's list, so they are the same instances as in
        // Options. The Contains check during closing relies on this.
        var selectedItems = options.Options.Where(i => i.IsPreselected).ToList();
        SelectedItems.AddRange(selectedItems);
    }

    protected override void OnDialogClosing(ButtonResult buttonResult, IDialogParameters dialogParameters)
    {
        // The check runs before base is called, so a null argument fails before any base closing
        // logic.
        if (dialogParameters is null)
        {
            throw new ArgumentNullException(nameof(dialogParameters));
        }

        base.OnDialogClosing(buttonResult, dialogParameters);

        if (buttonResult != ButtonResult.OK)
        {
            return;
        }

        // Filtering Options instead of copying SelectedItems keeps the user's reordered sequence;
        // for example, Options [A,B,C] with selections {C,A} returns [A,C].
        var selections = Options.Where(i => SelectedItems.Contains(i)).ToArray();
        dialogParameters.SetSelectedOptions(selections);
    }

    public override void OnDialogClosed()
    {
        base.OnDialogClosed();

        Options.Clear();
        SelectedItems.Clear();
    }

    private class MultiSelectionDialogViewModelValidator : ValidatorBase<IMultiSelectionDialogViewModel>
    {
        public MultiSelectionDialogViewModelValidator()
        {
            // ApplyConditionTo.AllValidators makes the When condition guard the Must, so the
            // comparison runs only when a maximum is set. For example, a maximum of 2 with 3 items
            // selected fails.
            RuleFor(m => m.SelectedItems)
                .Must((m, i) => i.Count <= m.MaxSelectedOptionsCount)
                .When(m => m.MaxSelectedOptionsCount.HasValue, ApplyConditionTo.AllValidators)
                .WithMessage(m => $"Maximum number of selected options is {m.MaxSelectedOptionsCount}.");

            // This rule always applies, and a minimum of 0 lets an empty selection pass.
            RuleFor(m => m.SelectedItems)
                .Must((m, i) => i.Count >= m.MinSelectedOptionsCount)
                .WithMessage(m => $"Minimum number of selected options is {m.MinSelectedOptionsCount}.");
        }

        /// <summary>
        /// A single instance is shared by all view models and passed to the base constructor.
        /// </summary>
        public static readonly MultiSelectionDialogViewModelValidator Instance = new MultiSelectionDialogViewModelValidator();
    }
}
