/*
 * Orders item deltas for synchronization. Null sorts first. Non-null deltas are ranked by state:
 * None, then Deletion, then Creation, then Update. Deltas in the same create or update state are
 * then ordered by the receipt dependency comparer.
 */
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Link.Business.Models.Synchronization;

namespace CyroRex.Portos.Link.Modules.Plus.Models;

internal sealed class PluDeltaSyncComparer : System.Collections.Generic.IComparer<PluDelta>
{
    private readonly PluReceiptDependencyComparer receiptDependencyComparer;

    public PluDeltaSyncComparer(PluReceiptDependencyComparer receiptDependencyComparer)
    {
        this.receiptDependencyComparer = receiptDependencyComparer ?? throw new System.ArgumentNullException(nameof(receiptDependencyComparer));
    }

    public int Compare(PluDelta x, PluDelta y)
    {
        if (x is null && y is null) return 0;
        // A non-null x against a null y returns 1, and a null x returns -1.
        if (y is null || x is null) return x is not null ? 1 : -1;

        DeltaState xState = x.State;
        DeltaState yState = y.State;

        // For example, Deletion (1) against Update (3) gives -1, so the deletion is applied first.
        int deltaStateSortHintComparison = GetDeltaStateSortHint(xState).CompareTo(GetDeltaStateSortHint(yState));
        if (deltaStateSortHintComparison != 0) return deltaStateSortHintComparison;

        // Equal hints mean equal states, so two None or two Deletion deltas tie.
        if (!xState.IsCreateOrUpdate() && !yState.IsCreateOrUpdate())
        {
            return 0;
        }

        // Both deltas are creations or both are updates here, so each must carry a new instance.
        Plu xModel = x.NewInstance ?? throw new System.InvalidOperationException("Non-null model expected.");
        Plu yModel = y.NewInstance ?? throw new System.InvalidOperationException("Non-null model expected.");

        return this.receiptDependencyComparer.Compare(xModel, yModel);
    }

    private static int GetDeltaStateSortHint(DeltaState x) => x switch
    {
        DeltaState.None => 0,
        DeltaState.Deletion => 1,
        DeltaState.Creation => 2,
        DeltaState.Update => 3,
        _ => throw new System.ArgumentOutOfRangeException(nameof(x)),
    };
}
