using CyroRex.Portos.Core.DTOs;
using CyroRex.Portos.Link.Business.Models.Synchronization;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Link.Modules.Customers.Models;

/// <summary>
/// One customer account change of an import.
/// </summary>
internal sealed class CustomerDelta : Delta<CustomerDto>
{
    public CustomerDelta(CustomerDto? originalInstance, CustomerDto? newInstance, bool isModelChanged)
        : base(originalInstance, newInstance, isModelChanged)
    {
    }

    /// <summary>
    /// Maps the state to one manager call; an unchanged delta calls nothing.
    /// </summary>
    public Task ApplyAsync(ICustomerManager customerManager, CancellationToken cancellationToken)
    {
        if (customerManager is null) throw new ArgumentNullException(nameof(customerManager));

        // Creation and update both send the new instance. Deletion uses only the original's id, so
        // the new instance is not read there.
        switch (State)
        {
            case DeltaState.None:
                return Task.CompletedTask;
            case DeltaState.Creation:
            case DeltaState.Update:
                return customerManager.CreateOrUpdateAsync(NewInstance!.ToModel(), cancellationToken);
            case DeltaState.Deletion:
                return customerManager.DeleteByIdAsync(OriginalInstance!.Id, cancellationToken);
            default:
                // A state not handled above throws instead of being skipped silently.
                throw new InvalidOperationException("Unknown delta state");
        }
    }
}
