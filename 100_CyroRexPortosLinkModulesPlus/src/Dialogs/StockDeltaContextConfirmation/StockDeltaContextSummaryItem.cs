/*
 * Represents one row of the stock-delta confirmation summary: a display name and the number of
 * entries to create, update and delete. The static Create method derives those numbers from a
 * DeltaCollection, while the constructor takes them directly, as the mock view model does.
 */
using System.Linq;
using CyroRex.Data;
using CyroRex.Portos.Link.Business.Models.Synchronization;

namespace CyroRex.Portos.Link.Modules.Plus.Dialogs.StockDeltaContextConfirmation
{
    internal sealed class StockDeltaContextSummaryItem : IStockDeltaContextSummaryItem
    {
        public StockDeltaContextSummaryItem(
            string name,
            int itemsToCreateCount,
            int itemsToUpdateCount,
            int itemsToDeleteCount)
        {
            Name = name;
            ItemsToCreateCount = itemsToCreateCount;
            ItemsToUpdateCount = itemsToUpdateCount;
            ItemsToDeleteCount = itemsToDeleteCount;
        }

        public string Name { get; }
        public int ItemsToCreateCount { get; }
        public int ItemsToUpdateCount { get; }
        public int ItemsToDeleteCount { get; }

        public static StockDeltaContextSummaryItem Create<TDelta, TModel, TPartial>(
            string name,
            DeltaCollection<TDelta, TModel, TPartial> deltaCollection)
            where TDelta : Delta<TModel>
            where TModel : class, IDeepCloneable<TModel>
            where TPartial : class, IPartial<TModel>
        {
            if (deltaCollection == null)
            {
                throw new System.ArgumentNullException(nameof(deltaCollection));
            }

            // The collection is enumerated three times, once per state, and an entry whose state
            // is none of these three is counted nowhere. For example, the states Creation, Update,
            // Update, Deletion give 1, 2 and 1.
            var toCreateCount = deltaCollection.Count(i => i.State == DeltaState.Creation);
            var toUpdateCount = deltaCollection.Count(i => i.State == DeltaState.Update);
            var toDeleteCount = deltaCollection.Count(i => i.State == DeltaState.Deletion);

            return new StockDeltaContextSummaryItem(
                name,
                toCreateCount,
                toUpdateCount,
                toDeleteCount);
        }
    }
}
