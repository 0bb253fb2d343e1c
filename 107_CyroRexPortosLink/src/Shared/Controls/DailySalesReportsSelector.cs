/*
 * Loads all fiscals and daily sales reports, builds one selectable item per fiscal, and turns the
 * items' chosen report-number ranges into ticket queries. EnsureDataLoaded runs LoadDataAsync
 * through a NotificationTask. Each load replaces Items and keeps the four select-all composite
 * commands registered with exactly the commands of the current items. GetTicketsAsync then reads
 * the selection state set on the items, either directly or through those commands, and queries
 * tickets for each selected item.
 */
using System.Collections.ObjectModel;
using System.Linq;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using CyroRex.Portos.Link.Business;
using CyroRex.NData.Extensions;
using CyroRex.PrismWpfApp.Core.Mvvm;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions;
using CyroRex.PrismWpfExtensions.Helpers;
using Prism.Commands;

namespace CyroRex.Portos.Link.Shared.Controls;

internal sealed class DailySalesReportsSelector : BindableBaseEx, IDailySalesReportsSelector
{
    private readonly IFiscalManager fiscalManager;
    private readonly IDailySalesReportManager dsrManager;
    private readonly ITicketManager ticketManager;
    /// <summary>
    /// Wraps LoadDataAsync; EnsureDataLoaded goes through it rather than calling the load directly.
    /// </summary>
    private readonly NotificationTask loadDataTask;

    public DailySalesReportsSelector(IFiscalManager fiscalManager,
                                     IDailySalesReportManager dsrManager,
                                     ITicketManager ticketManager)
    {
        this.fiscalManager = fiscalManager ?? throw new ArgumentNullException(nameof(fiscalManager));
        this.dsrManager = dsrManager ?? throw new ArgumentNullException(nameof(dsrManager));
        this.ticketManager = ticketManager ?? throw new ArgumentNullException(nameof(ticketManager));

        Items = new ObservableCollection<IDailySalesReportsSelectorItem>();
        loadDataTask = new NotificationTask(LoadDataAsync);

        // Each composite starts empty and gains one child command per item in AddItem, so invoking
        // it runs the matching command on every item, e.g. selecting each fiscal's current report
        // at once.
        SelectAllCurrentDailySalesReportsCommand = new CompositeCommand();
        SelectAllPreviousDailySalesReportsCommand = new CompositeCommand();
        SelectAllCurrentMonthDailySalesReportsCommand = new CompositeCommand();
        SelectAllPreviousMonthDailySalesReportsCommand = new CompositeCommand();
    }

    public ObservableCollection<IDailySalesReportsSelectorItem> Items{ get; }

    public CompositeCommand SelectAllCurrentDailySalesReportsCommand { get; }
    public CompositeCommand SelectAllPreviousDailySalesReportsCommand { get; }
    public CompositeCommand SelectAllCurrentMonthDailySalesReportsCommand { get; }
    public CompositeCommand SelectAllPreviousMonthDailySalesReportsCommand { get; }

    /// <summary>
    /// The explicit implementations expose the composites only as ICommand, so interface callers
    /// cannot register or unregister children.
    /// </summary>
    System.Windows.Input.ICommand IDailySalesReportsSelector.SelectAllCurrentDailySalesReportsCommand => SelectAllCurrentDailySalesReportsCommand;
    System.Windows.Input.ICommand IDailySalesReportsSelector.SelectAllPreviousDailySalesReportsCommand => SelectAllPreviousDailySalesReportsCommand;
    System.Windows.Input.ICommand IDailySalesReportsSelector.SelectAllCurrentMonthDailySalesReportsCommand => SelectAllCurrentMonthDailySalesReportsCommand;
    System.Windows.Input.ICommand IDailySalesReportsSelector.SelectAllPreviousMonthDailySalesReportsCommand => SelectAllPreviousMonthDailySalesReportsCommand;
    IReadOnlyCollection<IDailySalesReportsSelectorItem> IDailySalesReportsSelector.Items => Items;

    public async Task<IReadOnlyCollection<Ticket>> GetTicketsAsync(CancellationToken cancellationToken)
    {
        // Unselected items produce no query. The queries for selected items run concurrently, and
        // with none selected the result is empty.
        var queryResults = await Task.WhenAll(Items.Where(dsrSelectorItem => dsrSelectorItem.IsSelected)
                                                   .Select(dsrSelectorItem =>
                                                           {
                                                               var query = new TicketQuery();
                                                               // BindTo adds the item's fiscal-name filter and
                                                               // whichever number bounds are set.
                                                               dsrSelectorItem.BindTo(query);

                                                               return ticketManager.GetAllAsync(query, cancellationToken);
                                                           }))
                                     .ConfigureAwait(continueOnCapturedContext: false);

        // WhenAll keeps input order, so tickets come grouped per item in Items order, e.g. two
        // selected fiscals give the first fiscal's tickets followed by the second's.
        return queryResults.SelectMany(qr => qr.Items)
                           .ToArray();
    }

    public void ClearSelection()
    {
        foreach (var item in Items)
        {
            item.ClearSelection();
        }
    }

    public Task EnsureDataLoaded()
    {
        return loadDataTask.RefreshAsync(false);
    }

    private async Task LoadDataAsync(CancellationToken cancellationToken)
    {
        var fiscals = await fiscalManager.GetAllAsync(cancellationToken)
                                         .ConfigureAwait(continueOnCapturedContext: false);

        var dsrs = await dsrManager.GetAllAsync(cancellationToken)
                                   .ConfigureAwait(continueOnCapturedContext: false);

        // Read once so every fiscal's month ranges use the same reference time.
        var now = DateTime.Now;
        // The projection is lazy: the collections and items are built only when the UI callback
        // enumerates it. Reports whose FiscalName matches no fiscal are left out, and an item
        // starts selected only if its fiscal is active.
        var itemsToAdd = fiscals.Select(fiscal =>
                                        {
                                            var fiscalDailySalesReports = new DailySalesReportsCollection(dsrs.Where(i => i.FiscalName == fiscal.Name), now);
                                            return new DailySalesReportsSelectorItem(fiscal, fiscalDailySalesReports) { IsSelected = fiscal.IsActive };
                                        });

        // Items and the command registrations change only inside this callback. Existing items are
        // removed first so the composites never keep commands of replaced items.
        DispatcherHelper.InvokeOnUI(() =>
                                    {
                                        ClearItems();

                                        foreach (var item in itemsToAdd)
                                        {
                                            AddItem(item);
                                        }
                                    });
    }

    private void AddItem(IDailySalesReportsSelectorItem item)
    {
        if (item == null) throw new ArgumentNullException(nameof(item));

        // Registration must mirror RemoveItem. A child left registered would still run on
        // select-all and would still take part in the composite's CanExecute.
        SelectAllCurrentDailySalesReportsCommand.RegisterCommand(item.SelectCurrentDailySalesReportCommand);
        SelectAllPreviousDailySalesReportsCommand.RegisterCommand(item.SelectPreviousDailySalesReportCommand);
        SelectAllCurrentMonthDailySalesReportsCommand.RegisterCommand(item.SelectCurrentMonthDailySalesReportsCommand);
        SelectAllPreviousMonthDailySalesReportsCommand.RegisterCommand(item.SelectPreviousMonthDailySalesReportsCommand);

        Items.Add(item);
    }

    private void ClearItems()
    {
        // A snapshot is needed because RemoveItem changes Items, and enumerating an
        // ObservableCollection while modifying it throws.
        foreach (var item in Items.ToArray())
        {
            RemoveItem(item);
        }
    }

    private void RemoveItem(IDailySalesReportsSelectorItem item)
    {
        if (item == null) throw new ArgumentNullException(nameof(item));

        SelectAllCurrentDailySalesReportsCommand.UnregisterCommand(item.SelectCurrentDailySalesReportCommand);
        SelectAllPreviousDailySalesReportsCommand.UnregisterCommand(item.SelectPreviousDailySalesReportCommand);
        SelectAllCurrentMonthDailySalesReportsCommand.UnregisterCommand(item.SelectCurrentMonthDailySalesReportsCommand);
        SelectAllPreviousMonthDailySalesReportsCommand.UnregisterCommand(item.SelectPreviousMonthDailySalesReportsCommand);

        Items.Remove(item);
    }
}
