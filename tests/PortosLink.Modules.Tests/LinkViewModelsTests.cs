/*
 * Drives Portos Link view models and helpers with hand-written fakes of their services. The tests
 * check that failures end in an error notification or in a later successful reload, and that
 * ticket data reaches CSV rows and settings properties. They also check that the fiscal printer
 * list is fetched from the server once. The fakes implement only what the tests call and throw
 * NotSupportedException for every other member. Commands are executed directly, and asynchronous
 * outcomes are awaited with ten-second limits so a hang fails the test instead of blocking it.
 */
using System.Windows.Input;
using CyroRex.Data.Querying;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using CyroRex.Portos.Link.Modules.Interactivity.Dialogs.PluSelect;
using CyroRex.Portos.Link.Modules.Sale.Configuration.ViewModels;
using CyroRex.Portos.Link.Modules.Sale.Services.CSV;
using CyroRex.Portos.Link.Modules.Sale.Services.DBF;
using CyroRex.Portos.Link.Modules.Sale.ViewModels;
using CyroRex.Portos.Link.Shared.Controls;
using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;
using CyroRex.PrismWpfApp.Modules.PortosApi;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Models;
using Microsoft.Extensions.Logging.Abstractions;
using Nito.AsyncEx;
using Prism.Events;
using Prism.Services.Dialogs;
using Xunit;

namespace PortosLink.Modules.Tests;

public sealed class LinkViewModelsTests
{
    [Fact]
    public async Task A_sale_export_that_fails_is_reported_as_an_error()
    {
        var messages = new ShownMessages();
        // FailingExport fills both export service parameters, so whichever one the command uses
        // returns a faulted task.
        using var viewModel = new SaleExportViewModel(NullLoggerFactory.Instance, new DefaultAppSettings(), messages,
            new FileDialogs("predaj-doklady.csv"), new OneTicket(), new FailingExport(), new FailingExport());

        // ICommand.Execute returns nothing to await, so the test waits for the first shown message
        // instead and fails after ten seconds if none comes.
        viewModel.ExportTicketsToCsvCommand.Execute(null);

        var shown = await messages.Shown.Task.WaitAsync(TimeSpan.FromSeconds(10));
        // The shown message must be a NotificationOptions whose title is the export error text.
        Assert.Equal("Nastala chyba pri exportovaní údajov.", Assert.IsType<NotificationOptions>(shown).Title);
    }

    [Fact]
    public void A_sale_csv_row_names_the_customers_company_and_the_items_unit_price()
    {
        // One item at 1.5 EUR with quantity 2, so the row must carry the unit price 1.5 and not
        // the line total of 3.
        var item = new TicketItem(new TicketItemPlu(new TicketItemPluData { Name = "Káva" })) { UnitPrice = new UnitPrice(1.5m, "EUR"), Quantity = new CyroRex.Math.Quantity(2m) };
        var ticket = new Ticket("EUR", new[] { item }, null, new CyroRex.Portos.Core.DTOs.TicketCloseInfoDto { Number = 1 }.ToModel())
        {
            CloseDate = DateTime.Now,
            Employee = new UserInfo("Jana", "jana"),
            Customer = new CustomerInfo { Company = new CustomerCompany(new CreateUpdateCustomerCompany { Name = "Firma s.r.o.", CRN = "12345678" }) },
        };

        // A ticket with one item must yield exactly one CSV entry.
        var entry = Assert.Single(ticket.ToCsvEntries());
        Assert.Equal(("Firma s.r.o.", "12345678", 1.5m), (entry.TicketCustomerCompanyName, entry.TicketCustomerCrn, entry.ItemUnitPriceBruttoWithVat));
    }

    [Fact]
    public void Sale_settings_show_the_picked_folder_and_the_factory_settings()
    {
        using var viewModel = new SaleModuleSettingsViewModel(new SignedOut(), new FileDialogs("D:\\export"));
        var changed = new List<string?>();
        viewModel.PropertyChanged += (_, e) => changed.Add(e.PropertyName);

        viewModel.ChangeDbfDirectoryPathCommand.Execute(null);
        viewModel.ResetToFactorySettings();

        // Picking the folder raises IsDirty and then DbfDirectoryPath, the reset raises
        // DbfDirectoryPath once more, and no other property change may appear.
        Assert.Equal(new[] { "IsDirty", "DbfDirectoryPath", "DbfDirectoryPath" }, changed);
        // After the reset, the factory default path replaces the folder that was picked.
        Assert.Equal(@"C:\SMSHOP\temp\EXPORT01.DBF", viewModel.DbfDirectoryPath);
    }

    [Fact]
    public async Task The_fiscal_printers_are_listed_once_however_often_they_are_loaded()
    {
        var server = new InMemoryFiscalManager(new Fiscal { Name = "F01" }, new Fiscal { Name = "F02" });
        // The collection type is looked up by name in the assembly holding ApiModuleOptions,
        // created by reflection with the fiscal manager and an event aggregator, and then used
        // only through its interface.
        var type = typeof(ApiModuleOptions).Assembly.GetType("CyroRex.PrismWpfApp.Modules.PortosApi.Models.FiscalNotificationAwareCollection")!;
        var fiscals = (IFiscalNotificationAwareCollection)Activator.CreateInstance(type, server, new EventAggregator())!;

        // The loaded printers reach the list after the load's task ends (on the UI thread in the program).
        var listed = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
        // The handler completes the signal only once a change leaves both printers listed; the
        // discard lets the && expression stand as a statement.
        fiscals.CollectionChanged += (_, _) => _ = fiscals.GetItems().Count == 2 && listed.TrySetResult();

        await fiscals.EnsureDataLoaded();
        // A second load must not query the server again, which the Reads count of 1 below
        // confirms.
        await fiscals.EnsureDataLoaded();
        await listed.Task.WaitAsync(TimeSpan.FromSeconds(10));

        Assert.Equal(1, server.Reads);
        Assert.Equal(new[] { "F01", "F02" }, fiscals.GetItems().Select(i => i.Name));
    }

    [Fact]
    public void The_plu_dialog_survives_a_failed_query_and_loads_again_after_it_and_after_reopening()
    {
        var plus = new FailingOncePluManager();
        var dialog = new PluSelectDialogViewModel(plus);

        // AsyncContext.Run gives the async code a single-threaded context, so the dialog's load
        // continuations run on the test's thread, as they would on a UI thread.
        AsyncContext.Run(async () =>
        {
            dialog.SelectFirstPluCommand.Execute(null);
            // Opening starts the first query, which the fake fails; RefreshAsync then queries
            // again, receives the one PLU and is expected to leave it selected.
            dialog.OnDialogOpened(new DialogParameters());
            await dialog.LoadPlusTask.RefreshAsync();
            Assert.NotNull(dialog.SelectedPlu);

            dialog.Close(ButtonResult.Cancel);
            // After closing with Cancel, reopening must load and select again rather than reuse
            // the earlier state.
            dialog.OnDialogOpened(new DialogParameters());
            await dialog.LoadPlusTask.RefreshAsync();
            Assert.NotNull(dialog.SelectedPlu);
        });
    }

    /// <summary>
    /// A PLU manager whose filtered query fails once and then succeeds; any other member throws
    /// NotSupportedException, so a call to it fails the test.
    /// </summary>
    private sealed class FailingOncePluManager : IPluManager
    {
        private bool failed;

        /// <summary>
        /// The assignment (failed = true) both sets the flag and yields true, so only the first
        /// call, while failed is still false, returns the faulted HttpRequestException task; every
        /// later call returns one PLU with a total of 1.
        /// </summary>
        public Task<IQueryResult<Plu>> GetAllAsync(PluQuery query, CancellationToken cancellationToken)
            => !failed && (failed = true) ? Task.FromException<IQueryResult<Plu>>(new HttpRequestException()) : Task.FromResult<IQueryResult<Plu>>(new QueryResult<Plu>(query, new[] { new Plu() }, 1));

        public Task<IQueryResult<Plu>> GetAllAsync(CancellationToken cancellationToken) => throw new NotSupportedException();

        public Task<Plu> GetAsync(PluId id, CancellationToken token) => throw new NotSupportedException();

        public Task<Plu> GetAsyncOrDefault(PluId id, CancellationToken token) => throw new NotSupportedException();

        public Task<Plu> GetAsync(string id, CancellationToken cancellationToken) => throw new NotSupportedException();

        public Task<Plu> CreateOrUpdateAsync(Plu plu, CancellationToken cancellationToken) => throw new NotSupportedException();

        public Task<Plu> DeleteAsync(string id, CancellationToken cancellationToken) => throw new NotSupportedException();
    }

    /// <summary>
    /// Supplies a single empty EUR ticket for the export; GetTicketsAsync is the only member that
    /// does not throw.
    /// </summary>
    private sealed class OneTicket : IDailySalesReportsSelector
    {
        public Task<IReadOnlyCollection<Ticket>> GetTicketsAsync(CancellationToken cancellationToken) => Task.FromResult<IReadOnlyCollection<Ticket>>(new[] { new Ticket("EUR") });

        public IReadOnlyCollection<IDailySalesReportsSelectorItem> Items => throw new NotSupportedException();

        public ICommand SelectAllCurrentDailySalesReportsCommand => throw new NotSupportedException();

        public ICommand SelectAllPreviousDailySalesReportsCommand => throw new NotSupportedException();

        public ICommand SelectAllCurrentMonthDailySalesReportsCommand => throw new NotSupportedException();

        public ICommand SelectAllPreviousMonthDailySalesReportsCommand => throw new NotSupportedException();

        public void ClearSelection() => throw new NotSupportedException();

        public Task EnsureDataLoaded() => throw new NotSupportedException();
    }

    // The export's task fails (a file open in another application), as the services' async writes do.
    private sealed class FailingExport : ICsvExportService, IDbfExportService
    {
        /// <summary>
        /// Task.FromException returns an already faulted task instead of throwing, so the failure
        /// only surfaces where the view model awaits it.
        /// </summary>
        public Task ExportTicketsAsync(string filePath, IReadOnlyCollection<Ticket> tickets, CancellationToken cancellationToken) => Task.FromException(new IOException(filePath));

        public Task ExportPlusAsync(string filePath, IReadOnlyCollection<Ticket> tickets, CancellationToken cancellationToken) => Task.FromException(new IOException(filePath));
    }
}
