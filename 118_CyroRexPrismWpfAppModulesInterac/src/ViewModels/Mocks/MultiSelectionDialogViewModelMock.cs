using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace CyroRex.PrismWpfApp.Modules.Interactivity.ViewModels.Mocks;

internal class MultiSelectionDialogViewModelMock : DialogAwareMock, IMultiSelectionDialogViewModel
{
    public MultiSelectionDialogViewModelMock()
    {
        Title = "Please select one or more options";
        ConfirmationActionName = "Confirm";
        CancelActionName = "Cancel";

        // The third option differs from the first two in its first boolean argument, and its
        // description calls it disabled.
        Options = new List<SelectOption>()
        {
            new SelectOption<int>(1, "One", "This is option one", true, false),
            new SelectOption<int>(2, "Two", "This is option two", true, false),
            new SelectOption<int>(3, "Three", "This is an disabled option", false, false)
        };

        // SelectedItems holds the same instance as Options[0], not a copy, so the first entry
        // counts as selected by reference.
        SelectedItems = new ObservableCollection<SelectOption>() { Options[0] };

        IsReorderEnabled = true;
    }

    public string ConfirmationActionName { get; }

    public string CancelActionName { get; }

    /// <summary>
    /// The maximum is nullable while the minimum is not; here both keep their defaults of null and
    /// 0.
    /// </summary>
    public int? MaxSelectedOptionsCount { get; set; }

    public int MinSelectedOptionsCount { get; set; }

    public IList<SelectOption> Options { get; }

    public ObservableCollection<SelectOption> SelectedItems { get; set; }

    public bool IsReorderEnabled { get; private set; }

    public ICommand MoveItemUpCommand { get; set; }

    public ICommand MoveItemDownCommand { get; set; }
}
