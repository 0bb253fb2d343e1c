using System.Collections.Generic;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Link.Modules.Plus.Models;

/// <summary>
/// Puts items without a recipe first and places an item after any item its recipe depends on,
/// directly or transitively.
/// </summary>
internal sealed class PluReceiptDependencyComparer : IComparer<Plu>
{
    private readonly PluIdGraphs graphs;

    public PluReceiptDependencyComparer(PluIdGraphs graphs)
    {
        this.graphs = graphs ?? throw new System.ArgumentNullException(nameof(graphs));
    }

    public int Compare(Plu x, Plu y)
    {
        if (x is null && y is null) return 0;
        if (y is null || x is null) return x is not null ? 1 : -1;

        bool xReceiptIsMissingOrEmpty = x.Receipt is null || x.Receipt.Count == 0;
        bool yReceiptIsMissingOrEmpty = y.Receipt is null || y.Receipt.Count == 0;

        // Items without a recipe have no ordering among themselves.
        if (xReceiptIsMissingOrEmpty && yReceiptIsMissingOrEmpty) return 0;
        if (xReceiptIsMissingOrEmpty) return -1;
        if (yReceiptIsMissingOrEmpty) return 1;

        PluId xPluId = PluId.Create(x);
        PluId yPluId = PluId.Create(y);

        if (this.graphs.TryGetGraph(xPluId, out PluIdGraph? xGraph))
        {
            // x is made from y, so x goes after y.
            if (xGraph.IsDependentOn(yPluId)) return 1;
        }

        if (this.graphs.TryGetGraph(yPluId, out PluIdGraph? yGraph))
        {
            if (yGraph.IsDependentOn(xPluId)) return -1;
        }

        // Unrelated items go by the number of items in their graphs: an item's graph holds its
        // components' graphs and the item itself, so this keeps the order transitive.
        return (xGraph?.Count ?? 0).CompareTo(yGraph?.Count ?? 0);
    }
}
