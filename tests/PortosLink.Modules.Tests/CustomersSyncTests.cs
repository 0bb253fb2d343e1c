using CyroRex.Portos.Core.DTOs;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Link.Modules.Interactivity.Resources;
using CyroRex.Portos.Link.Modules.Customers.Services.Csv;
using CyroRex.Portos.Link.Modules.Customers.Services.Xls;
using CyroRex.Portos.Link.Modules.Customers.Services.Xls.Models;
using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;
using System.Reflection;
using System.Resources;
using Xunit;

namespace PortosLink.Modules.Tests;

/// <summary>
/// xUnit makes an instance per test, so each test gets its own temp file, named by a new Guid, and
/// Dispose deletes it afterwards.
/// </summary>
public sealed class CustomersSyncTests : IDisposable
{
    private readonly string filePath = Path.Combine(Path.GetTempPath(), $"zakaznici-{Guid.NewGuid():N}.csv");

    /// <summary>
    /// File.Delete does nothing when a test never wrote the file.
    /// </summary>
    public void Dispose() => File.Delete(filePath);

    /// <summary>
    /// The customer is built as a DTO and mapped with ToModel, as customers arrive from the server.
    /// Each has one active card.
    /// </summary>
    private static Customer CreateCustomer(string id, string fullName, string cardSerialNumber, decimal credit)
        => new CustomerDto
        {
            Id = id,
            FullName = fullName,
            Email = $"{id}@example.com",
            IsActive = true,
            DiscountRate = 5m,
            Credit = new PriceDto { Amount = credit, CurrencyLabel = "EUR" },
            Cards = new() { new CustomerPhysicalCardDto { SerialNumber = cardSerialNumber, Processor = "P", IsActive = true, ActivationTime = new DateTime(2024, 1, 15, 10, 0, 0), Status = CustomerCardState.Valid, Meta = new() } },
            CreditTransactions = new(),
            Meta = new(),
        }.ToModel();

    [Fact]
    public async Task Customers_exported_to_csv_are_created_by_an_import_into_an_empty_server()
    {
        // The second customer has zero credit, which checks that a zero amount also survives the
        // round trip.
        var source = new InMemoryCustomerManager(CreateCustomer("1", "Ján Novák", "C001", 12.5m), CreateCustomer("2", "Eva Malá", "C002", 0m));
        await new CustomersCsvService(new EuroCurrencyManager(), source).ExportAsync(filePath, new NoProgress<ProgressUpdate>());

        var target = new InMemoryCustomerManager();
        var result = await new CustomersCsvService(new EuroCurrencyManager(), target)
            .ImportAsync(filePath, new NoProgress<MultiStageProgressUpdate>());

        Assert.Equal(2, result.CreatedCount);
        // An exported file read back in must produce no warnings.
        Assert.Empty(result.Warnings);
        // The target appends created customers, so this order is the order of the exported rows.
        Assert.Equal(new[] { ("Ján Novák", "C001", 12.5m, "1@example.com"), ("Eva Malá", "C002", 0m, "2@example.com") },
            target.Customers.Select(i => (i.FullName, i.Cards.Single().SerialNumber, i.Credit.Amount, i.Email)));
    }

    [Fact]
    public async Task Customers_exported_to_xlsx_are_created_by_an_import_into_an_empty_server()
    {
        // The xlsx gets its own path, which Dispose does not delete. The finally block below does.
        var xlsxFilePath = Path.ChangeExtension(filePath, ".xlsx");
        try
        {
            var source = new InMemoryCustomerManager(CreateCustomer("1", "Ján Novák", "C001", 12.5m));
            await new CustomersXlsService(new EuroCurrencyManager(), source).ExportAsync(xlsxFilePath, new NoProgress<ProgressUpdate>());

            var target = new InMemoryCustomerManager();
            var result = await new CustomersXlsService(new EuroCurrencyManager(), target)
                .ImportAsync(xlsxFilePath, new NoProgress<MultiStageProgressUpdate>());

            Assert.Equal(1, result.CreatedCount);
            Assert.Equal(("Ján Novák", "C001", 12.5m), (target.Customers.Single().FullName, target.Customers.Single().Cards.Single().SerialNumber, target.Customers.Single().Credit.Amount));
        }
        finally
        {
            File.Delete(xlsxFilePath);
        }
    }

    [Fact]
    public async Task A_row_updates_the_customer_holding_its_card()
    {
        var customers = new InMemoryCustomerManager(CreateCustomer("1", "Ján Novák", "C001", 12.5m));
        var service = new CustomersCsvService(new EuroCurrencyManager(), customers);
        await service.ExportAsync(filePath, new NoProgress<ProgressUpdate>());
        // Only the name changes in the file. Card C001 still belongs to customer 1, so the row
        // must update that customer, not create another.
        File.WriteAllText(filePath, File.ReadAllText(filePath).Replace("Ján Novák", "Ján Nový"));

        var result = await service.ImportAsync(filePath, new NoProgress<MultiStageProgressUpdate>());

        // The id stays 1, so the customer was updated, not recreated.
        Assert.Equal((0, 1), (result.CreatedCount, result.UpdatedCount));
        Assert.Equal(("1", "Ján Nový"), (customers.Customers.Single().Id, customers.Customers.Single().FullName));
    }

    [Fact]
    public async Task A_row_applies_its_company_flag_and_an_unchanged_row_updates_nothing()
    {
        var customers = new InMemoryCustomerManager(CreateCustomer("1", "Ján Novák", "C001", 12.5m), CreateCustomer("2", "Eva Malá", "C002", 0m));
        // Rows are built from the current customers. Only the first is changed, so only it counts
        // as an update.
        var rows = customers.Customers.Select(CustomerXlsRow.Create).ToList();
        rows[0].IsCompany = true;

        // This overload takes the rows directly, with no file in between.
        var result = await new CustomersXlsService(new EuroCurrencyManager(), customers).ImportAsync(() => rows, new NoProgress<MultiStageProgressUpdate>());

        Assert.Equal(1, result.UpdatedCount);
        Assert.Equal(new[] { ("1", true), ("2", false) }, customers.Customers.OrderBy(i => i.Id).Select(i => (i.Id, i.IsCompany)));
    }

    // The import's result dialog reads its texts from UIMessages. (Its model can't be built here: the resource manager
    // reads the modules' assembly attributes, one of which is WPF's ThemeInfo.)
    [Fact]
    public void The_import_result_dialog_has_a_text_for_each_UIMessages_member_under_the_name_the_class_reads()
    {
        // The non-public static string properties are the keys UIMessages reads from its
        // resources.
        var names = typeof(UIMessages).GetProperties(BindingFlags.Static | BindingFlags.NonPublic).Where(i => i.PropertyType == typeof(string)).Select(i => i.Name);
        using var texts = new ResourceSet(typeof(UIMessages).Assembly.GetManifestResourceStream("CyroRex.Portos.Link.Modules.Interactivity.Resources.UIMessages.resources")!);

        // Each key must resolve to a text. A key without one reads as null and fails the
        // comparison.
        Assert.Equal(new[] { ("DefaultConfirmationActionName", "OK") }, names.Select(i => (i, texts.GetString(i))));
    }
}
