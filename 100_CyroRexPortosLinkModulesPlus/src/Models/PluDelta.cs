/*
 * Represents one pending change to an item (a created, updated or deleted item) and carries an
 * optional stock quantity change alongside it. The constructor runs the base delta setup, then
 * validates any new instance. ApplyAsync turns the delta's state into a single call on the item
 * manager.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Math;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Link.Business.Models.Synchronization;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions;

namespace CyroRex.Portos.Link.Modules.Plus.Models;

internal sealed class PluDelta : Delta<Plu>
{
    public PluDelta(Plu originalInstance, Plu newInstance, bool isModelChanged, Quantity? stockQuantityDelta)
        : base (originalInstance, newInstance, isModelChanged)
    {
        // A null new instance is not validated. Otherwise the first validation error's message and
        // member name end up in the exception.
        if (newInstance is not null)
        {
            var validation = newInstance.Validate();
            if (validation.HasErrors)
            {
                var firstError = validation.Errors.First();
                throw new System.InvalidOperationException($"Príprava aktualizácie tovaru s názvom '{newInstance.Name}' zlyhala pre validačnú chybu: {firstError.Message} ({firstError.MemberName})");
            }
        }

        this.StockQuantityDelta = stockQuantityDelta;
    }

    public Quantity? StockQuantityDelta { get; }

    internal Task ApplyAsync(IPluManager pluManager, CancellationToken cancellationToken)
    {
        if (pluManager is null) throw new System.ArgumentNullException(nameof(pluManager));
        // Creation and Update both go to CreateOrUpdateAsync with the new instance. Deletion needs
        // only the original instance's Id. None does nothing.
        switch (this.State)
        {
            case DeltaState.None:
                return Task.CompletedTask;
            case DeltaState.Creation:
            case DeltaState.Update:
                return pluManager.CreateOrUpdateAsync(this.NewInstance, cancellationToken);
            case DeltaState.Deletion:
                return pluManager.DeleteAsync(this.OriginalInstance.Id, cancellationToken);
            default:
                throw new System.InvalidOperationException("Unknown delta state");
        }
    }
}
