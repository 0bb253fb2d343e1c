using CyroRex.Data;
using CyroRex.Data.Exceptions;
using CyroRex.Data.Querying;
using CyroRex.mPOS.Core.Interfaces.Repositories;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.NData.Operations;

namespace CyroRex.Portos.API.Tests;

/// <summary>
/// The repositories the API registers, querying the MongoDB stand-in.
/// </summary>
[Collection("api")]
public class RepositoryQueryTests(ApiFixture api)
{
    [Fact]
    public async Task Vats_are_filtered_sorted_and_paged_on_the_server()
    {
        var vats = api.Get<IVatRepository>();
        // Category is the key, so reruns update these four rates rather than adding more.
        foreach (var (category, rate) in new (byte, byte)[] { (1, 20), (2, 10), (3, 0), (4, 5) })
            await vats.UpdateOrCreate(new Vat(category, rate), CancellationToken.None);

        var filter = new VatQueryFilter();
        // The argument is cast to byte because an operation refuses an argument that does not
        // match its declared type.
        filter.Rate.AddOperation(new GtQueryModelFilterOperation(typeof(byte), (byte)0));
        var sort = new SortOptions<Vat>();
        sort.Add(new SortOption(typeof(Vat), nameof(Vat.Rate), SortOrder.Descending));
        // Filtered and sorted, the rates are 20, 10 and 5. The expected 10, 5 is that list from
        // its second item, two items long.
        var query = new VatQuery(sort, new IncludeOptions<Vat>()) { Filter = filter, Pagination = new Pagination(1, 2) };

        var result = await vats.GetAll(query, CancellationToken.None);

        Assert.Equal(new byte[] { 10, 5 }, result.Select(i => i.Rate).ToArray());
        // Count applies only the filter, not paging or sorting: 3 rates are above 0.
        Assert.Equal(3, await vats.Count(filter, CancellationToken.None));
    }

    [Fact]
    public async Task A_query_operator_on_a_repository_runs_on_its_models()
    {
        var vats = api.Get<IVatRepository>();
        foreach (var (category, rate) in new (byte, byte)[] { (1, 20), (2, 10), (3, 0), (4, 5) })
            await vats.UpdateOrCreate(new Vat(category, rate), CancellationToken.None);

        // The Where and Select are applied through the repository's IQueryable. The >= includes
        // 10.
        var rates = ((IQueryable<Vat>)vats).Where(v => v.Rate >= 10).Select(v => v.Rate).ToArray();

        Assert.Equal(new byte[] { 10, 20 }, rates.Order().ToArray());
    }

    [Fact]
    public async Task A_second_numbering_of_the_same_transfer_type_is_refused_by_the_unique_index()
    {
        var numberings = api.Get<IStockTransferNumberingRepository>();
        // The second numbering has a different Id but the same Type, so the unique index refuses
        // it with DuplicateKeyException.
        await numberings.Create(new StockTransferNumbering { Id = "income-1", Type = StockTransferType.Income, Format = "P{0}", IsActive = true }, CancellationToken.None);

        await Assert.ThrowsAsync<DuplicateKeyException>(() => numberings.Create(
            new StockTransferNumbering { Id = "income-2", Type = StockTransferType.Income, Format = "P{0}", IsActive = true }, CancellationToken.None));
    }
}
