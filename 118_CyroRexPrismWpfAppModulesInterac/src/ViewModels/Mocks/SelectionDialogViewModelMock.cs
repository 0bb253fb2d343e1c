/*
 * Fixed sample data for a selection dialog view model: the constructor sets the title, both button
 * labels and three integer options, the third of them disabled, then preselects the first.
 */
using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;
using CyroRex.PrismWpfApp.Modules.Interactivity.ViewModels;
using System.Collections.Generic;

namespace CyroRex.PrismWpfApp.Modules.Interactivity.ViewModels.Mocks
{
    internal class SelectionDialogViewModelMock : DialogAwareMock, ISelectionDialogViewModel
    {
        public SelectionDialogViewModelMock()
            : base()
        {
            Title = $"Please select an option";
            ConfirmationActionName = "Confirm";
            CancelActionName = "Cancel";
            Options = new List<SelectOption>()
            {
                new SelectOption<int>(1, "One", "This is option one", isEnabled :true),
                new SelectOption<int>(2, "Two", "This is option two", isEnabled:true),
                new SelectOption<int>(3, "Three", "This is an disabled option", isEnabled:false)
            };

            // Options[0] is the enabled option with value 1. SelectedItem keeps a public setter so
            // a bound view can change it, while the other members are get-only.
            SelectedItem = Options[0];
        }

        public string ConfirmationActionName { get; }

        public string CancelActionName { get; }

        public IList<SelectOption> Options { get; }

        public SelectOption SelectedItem { get; set; }

    }
}
