/*
 * Sample implementation of the Plu selection dialog interface with fixed data. It has three active
 * stock items priced at 1.99 EUR, and the first one is preselected. Its title and button labels
 * are fixed, and its filter is empty. Its load task completes at once without loading anything, so
 * Plus keeps only the items added in the constructor.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using CyroRex.Portos.Core.Models;
using CyroRex.PrismWpfApp.Core.Controls;
using CyroRex.PrismWpfApp.Core.Mvvm;
using CyroRex.Portos.Link.Modules.Plus.Dialogs.StockDeltaContextConfirmation.Mocks;
using Prism.Services.Dialogs;

namespace CyroRex.Portos.Link.Modules.Interactivity.Dialogs.PluSelect.Mocks;

// ReSharper disable once InconsistentNaming
internal class PluSelectDialogViewModelMock : DialogAwareMock, IPluSelectDialogViewModel
{
    /// <summary>
    /// A real PlusFilter with no search text and no type set.
    /// </summary>
    public IPlusFilter Filter { get; } = new PlusFilter();

    public string ConfirmationActionName => "Vybrať";

    public string CancelActionName => "Zrušiť";

    public ObservableCollection<Plu> Plus { get; }

    public Plu? SelectedPlu { get; set; }

    /// <summary>
    /// Nullable and never assigned in this class, so a binding to it has no command to run.
    /// </summary>
    public ICommand? SelectFirstPluCommand { get; set; }

    /// <summary>
    /// Pagination also comes from a sample view model rather than a real query result.
    /// </summary>
    public IPagination Pagination { get; } = new PaginationViewModelMock();

    /// <summary>
    /// The delegate returns an already completed task, so refreshing this task fetches nothing and
    /// leaves Plus unchanged.
    /// </summary>
    public INotificationTask LoadPlusTask { get; } = new NotificationTask(_ => Task.CompletedTask);

    public PluSelectDialogViewModelMock()
    {
        Title = "Vyhľadanie tovaru";

        Plus = new ObservableCollection<Plu>
        {
            new()
            {
                Code = 1,
                IsActive = true,
                Name = "Coca Cola 0,33l",
                Unit = "fľ.",
                RetailPrice = new UnitPrice(1.99m, "EUR"),
                StockName = "S01",
                Type = PluType.StockItem,
                VatCategory = (VatCategory)1
            },
            new()
            {
                Code = 2,
                IsActive = true,
                Name = "Fanta 0,33l",
                Unit = "fľ.",
                RetailPrice = new UnitPrice(1.99m, "EUR"),
                StockName = "S01",
                Type = PluType.StockItem,
                VatCategory = (VatCategory)1
            },
            new()
            {
                Code = 3,
                IsActive = true,
                Name = "Sprite 0,33l",
                Unit = "fľ.",
                RetailPrice = new UnitPrice(1.99m, "EUR"),
                StockName = "S01",
                Type = PluType.StockItem,
                VatCategory = (VatCategory)1
            }
        };

        // This runs after the collection is filled, so index 0 exists; the selection is the same
        // object that is held in Plus.
        SelectedPlu = this.Plus[0];
    }
}
