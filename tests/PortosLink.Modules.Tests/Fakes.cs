using CyroRex.Data.Querying;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions;

namespace PortosLink.Modules.Tests;

/// <summary>
/// A progress that drops every update (the services report to the activity dialogs).
/// </summary>
internal sealed class NoProgress<T> : IProgress<T>
{
    public void Report(T value)
    {
    }
}

/// <summary>
/// The server's customer accounts, in memory.
/// </summary>
internal sealed class InMemoryCustomerManager : ICustomerManager
{
    private int lastId;

    public InMemoryCustomerManager(params Customer[] customers)
    {
        Customers.AddRange(customers);
    }

    public List<Customer> Customers { get; } = new();

    public Task<IQueryResult<Customer>> GetAllAsync(CustomerQuery query, CancellationToken cancellationToken)
        => Task.FromResult<IQueryResult<Customer>>(new QueryResult<Customer>(query, Customers.ToList(), Customers.Count));

    public Task<Customer> CreateOrUpdateAsync(Customer customer, CancellationToken cancellationToken)
    {
        if (string.IsNullOrEmpty(customer.Id))
        {
            customer.Id = $"created-{++lastId}";
        }

        Customers.RemoveAll(i => i.Id == customer.Id);
        Customers.Add(customer);
        return Task.FromResult(customer);
    }

    public Task<Customer> DeleteByIdAsync(string cardId, CancellationToken cancellationToken)
    {
        var customer = Customers.Single(i => i.Id == cardId);
        Customers.Remove(customer);
        return Task.FromResult(customer);
    }

    public Task<Customer> GetByIdAsync(string id, CancellationToken cancellationToken) => throw new NotSupportedException();

    public Task<Customer> GetByCardSerialNumberOrNullAsync(string cardSerialNumber, CancellationToken cancellationToken) => throw new NotSupportedException();
}

/// <summary>
/// A server whose domestic currency is the euro.
/// </summary>
internal sealed class EuroCurrencyManager : ICurrencyManager
{
    public Task<Currency> GetDomesticAsync(CancellationToken cancellationToken) => Task.FromResult(new Currency { Label = "EUR" });

    public Task<Currency> CreateAsync(Currency currency, CancellationToken cancellationToken) => throw new NotSupportedException();

    public Task<Currency> CreateOrUpdateAsync(Currency currency, CancellationToken cancellationToken) => throw new NotSupportedException();

    public Task<Currency> DeleteAsync(string label, CancellationToken cancellationToken) => throw new NotSupportedException();

    public Task<IReadOnlyList<Currency>> GetAllAsync(CurrencyQuery query, CancellationToken cancellationToken) => throw new NotSupportedException();

    public Task<Currency> GetByLabelAsync(string label, CancellationToken cancellationToken) => throw new NotSupportedException();
}
