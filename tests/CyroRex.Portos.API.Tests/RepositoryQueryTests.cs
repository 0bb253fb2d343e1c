/*
 * Runs repositories resolved from the fixture's host against the database server. The tests cover
 * VAT filtering, descending sort and paging in the query, and LINQ over a repository cast to
 * IQueryable. They also cover a legacy ticket query turned into a filter, a unique index on
 * numbering type, and a stock transfer create that fails after adjusting stock. All tests in the
 * collection share one database. Where two tests write the same VATs, UpdateOrCreate keeps the
 * writes repeatable.
 */
using CyroRex.Data;
using CyroRex.Data.Exceptions;
using CyroRex.Data.Querying;
using System.Security.Claims;
using CyroRex.Math;
using CyroRex.mPOS.Core.Interfaces.Repositories;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.mPOS.Core.Models.Security;
using CyroRex.mPOS.Core.Services;
using CyroRex.NData.Operations;

namespace CyroRex.Portos.API.Tests;

/// <summary>
/// The repositories the API registers, querying the MongoDB stand-in, and a service that saves through them.
/// </summary>
[Collection("api")]
public class RepositoryQueryTests(ApiFixture api)
{
    [Fact]
    public async Task Vats_are_filtered_sorted_and_paged_on_the_server()
    {
        var vats = api.Get<IVatRepository>();
        // Four VATs with rates 20, 10, 0 and 5.
        foreach (var (category, rate) in new (byte, byte)[] { (1, 20), (2, 10), (3, 0), (4, 5) })
            await vats.UpdateOrCreate(new Vat(category, rate), CancellationToken.None);

        var filter = new VatQueryFilter();
        // Rate > 0 leaves 20, 10 and 5.
        filter.Rate.AddOperation(new GtQueryModelFilterOperation(typeof(byte), (byte)0));
        var sort = new SortOptions<Vat>();
        sort.Add(new SortOption(typeof(Vat), nameof(Vat.Rate), SortOrder.Descending));
        // Sorted descending, the matches are 20, 10, 5. The expected result 10, 5 is the slice
        // that Pagination(1, 2) picks.
        var query = new VatQuery(sort, new IncludeOptions<Vat>()) { Filter = filter, Pagination = new Pagination(1, 2) };

        var result = await vats.GetAll(query, CancellationToken.None);

        Assert.Equal(new byte[] { 10, 5 }, result.Select(i => i.Rate).ToArray());
        // Count takes only the filter, without sort or paging, so all three matches count.
        Assert.Equal(3, await vats.Count(filter, CancellationToken.None));
    }

    [Fact]
    public async Task A_query_operator_on_a_repository_runs_on_its_models()
    {
        var vats = api.Get<IVatRepository>();
        foreach (var (category, rate) in new (byte, byte)[] { (1, 20), (2, 10), (3, 0), (4, 5) })
            await vats.UpdateOrCreate(new Vat(category, rate), CancellationToken.None);

        // The cast exposes the repository as a LINQ source. Where and Select apply to the stored
        // VATs, and ToArray runs the query.
        var rates = ((IQueryable<Vat>)vats).Where(v => v.Rate >= 10).Select(v => v.Rate).ToArray();

        // Sorted before comparing because the source order isn't asserted; rates 20 and 10
        // qualify.
        Assert.Equal(new byte[] { 10, 20 }, rates.Order().ToArray());
    }

    [Fact]
    public async Task A_legacy_ticket_query_by_device_counts_the_open_tickets_of_that_device()
    {
        var tickets = api.Get<ITicketRepository>();
        await tickets.Create(new Ticket("EUR", "POS-LEGACY", null) { Name = "Stol 1" }, CancellationToken.None);

        // The explicit cast turns the legacy V1 query into a TicketQueryFilter; DeviceName limits
        // it to tickets of that device.
        var query = new CyroRex.mPOS.Core.Models.Queries.Legacy.V1.TicketQuery { DeviceName = "POS-LEGACY" };

        Assert.Equal(1, await tickets.Count((TicketQueryFilter)query, CancellationToken.None));
    }

    [Fact]
    public async Task A_second_numbering_of_the_same_transfer_type_is_refused_by_the_unique_index()
    {
        var numberings = api.Get<IStockTransferNumberingRepository>();
        await numberings.Create(new StockTransferNumbering { Id = "income-1", Type = StockTransferType.Income, Format = "P{0}", IsActive = true }, CancellationToken.None);

        // Same Type with a different Id. The test expects the unique index on Type to refuse it,
        // surfaced as DuplicateKeyException.
        await Assert.ThrowsAsync<DuplicateKeyException>(() => numberings.Create(
            new StockTransferNumbering { Id = "income-2", Type = StockTransferType.Income, Format = "P{0}", IsActive = true }, CancellationToken.None));
    }

    [Fact]
    public async Task A_stock_transfer_that_cannot_be_saved_leaves_the_stock_as_it_was()
    {
        var plus = api.Get<IPluRepository>();
        // The PLU starts at zero stock, so after the first transfer its quantity is exactly the
        // transferred 5.
        await plus.UpdateOrCreate(new Plu { Code = 7001, StockName = "Sklad", Name = "Káva", RetailPrice = new Money(2m, "EUR"), StockQuantity = new Quantity(0m, "ks"), StockValue = new Money(0m, "EUR") }, CancellationToken.None);
        // Principal holding both stock transfer roles plus the two device claims.
        var user = new PortosPrincipal(new PortosIdentity(new[] { new Claim(ClaimTypes.NameIdentifier, "anna"), new Claim(ClaimTypes.Name, "Anna"),
            new Claim(ClaimTypes.Role, "stockTransferCreate"), new Claim(ClaimTypes.Role, "stockTransferUpdate"),
            new Claim("http://www.schemas.cyrorex.sk/ws/2019/09/identity/claims/devicenameclaim", "BO1"),
            new Claim("http://www.schemas.cyrorex.sk/ws/2019/09/identity/claims/deviceenvironmentnameclaim", "BackOffice") }, "test"));
        // Always builds the same transfer id and varies only the quantity, so the second create
        // collides with the first.
        StockTransfer Income(decimal quantity) => new StockTransfer
        {
            Id = "st-7001", Type = StockTransferType.Income, DocumentNumber = "P7001", CurrencyLabel = "EUR", CreatedBy = new UserInfo("Anna", "anna"),
            CreatedAt = new DateTime(2024, 3, 1, 0, 0, 0, DateTimeKind.Utc), DocumentDate = new DateTime(2024, 3, 1, 0, 0, 0, DateTimeKind.Utc),
            Items = { new StockTransferItem { DestinationPlu = new StockTransferItemPlu { Code = 7001, StockName = "Sklad", Name = "Káva",
                Quantity = new Quantity(quantity, "ks"), UnitRetailPrice = new Money(2m, "EUR"), UnitPurchasePrice = new Money(1m, "EUR"), Vat = new VatInfo(1, 20) } } },
        };
        var transfers = api.Get<IStockTransferService>();
        await transfers.Create(user, Income(5m), CancellationToken.None);

        // The id is taken, so the second create fails at the save after the stock was adjusted.
        await Assert.ThrowsAsync<CyroRex.Validation.ValidationException>(() => transfers.Create(user, Income(8m), CancellationToken.None));

        // The 8 from the failed transfer must not remain: 0 + 5 gives 5, not 13.
        Assert.Equal(5m, (await plus.Get(new PluId(7001, "Sklad"), CancellationToken.None)).StockQuantity!.Value.Amount);
    }
}
