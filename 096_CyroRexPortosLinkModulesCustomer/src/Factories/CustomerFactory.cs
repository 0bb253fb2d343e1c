using CyroRex.Configuration;
using CyroRex.Portos.Core.DTOs;
using CyroRex.Portos.Link.Business.Models.Synchronization;
using System;

namespace CyroRex.Portos.Link.Modules.Customers.Factories;

/// <summary>
/// New active customer accounts with no credit, in the domestic currency.
/// </summary>
internal sealed class CustomerFactory : IFactory<CustomerDto>
{
    private readonly string currencyLabel;

    /// <summary>
    /// A blank label is refused because the credit of every new account carries it.
    /// </summary>
    public CustomerFactory(string currencyLabel)
    {
        if (string.IsNullOrWhiteSpace(currencyLabel))
            throw new ArgumentException($"'{nameof(currencyLabel)}' cannot be null or whitespace.", nameof(currencyLabel));

        this.currencyLabel = currencyLabel;
    }

    /// <summary>
    /// Cards and transactions start as empty lists, not null, and the credit starts at zero in the
    /// given currency.
    /// </summary>
    public CustomerDto Create() => new()
    {
        IsActive = true,
        Cards = new(),
        CreditTransactions = new(),
        Credit = new PriceDto { Amount = 0m, CurrencyLabel = currencyLabel },
        Meta = new Meta(),
    };
}
