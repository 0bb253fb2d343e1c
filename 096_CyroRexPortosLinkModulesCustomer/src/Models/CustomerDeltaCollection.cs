using CyroRex.Portos.Core.DTOs;
using CyroRex.Portos.Link.Business.Models.Synchronization;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace CyroRex.Portos.Link.Modules.Customers.Models;

/// <summary>
/// Customer deltas of an import: a row updates the account with its id, else the account holding
/// its card, else it creates a new account.
/// </summary>
internal sealed class CustomerDeltaCollection : DeltaCollection<CustomerDelta, CustomerDto, IPartialCustomer>
{
    public CustomerDeltaCollection(IFactory<CustomerDto> customerFactory, IReadOnlyCollection<CustomerDto> customers)
        : base(customers, customerFactory)
    {
    }

    protected override bool TryGetBindingTarget(IReadOnlyCollection<CustomerDto> candidates, IPartialCustomer partial,
        [NotNullWhen(true)] out CustomerDto? target)
    {
        var id = partial.GetId()?.ToString();
        target = id is not null
            ? candidates.FirstOrDefault(i => i.Id == id)
            : string.IsNullOrWhiteSpace(partial.CardSerialNumber)
                ? null
                : candidates.FirstOrDefault(i => i.Cards.Any(c => c.SerialNumber == partial.CardSerialNumber));
        return target is not null;
    }

    protected override CustomerDelta CreateDelta(IPartialCustomer partial, CustomerDto? originalModel, CustomerDto? newModel, bool isModelChanged)
        => new(originalModel, newModel, isModelChanged);
}
