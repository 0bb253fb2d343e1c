/*
 * Builds one dependency graph per added item, covering the item and every component reachable
 * through its receipt, and rejects any item whose graph contains a cycle. Add registers an empty
 * graph under the item's PluId. PopulateGraph then fills it recursively, resolving each component
 * through the item provider, and the strongly-connected-component finder checks the result for
 * cycles. All graphs share one vertex cache, so a PluId maps to one Vertex object across graphs.
 * TryGetGraph returns a graph built by an earlier Add.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using CyroRex.StronglyConnectedComponents;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Link.Modules.Plus.Services;

namespace CyroRex.Portos.Link.Modules.Plus.Models;

internal sealed class PluIdGraphs
{
    private readonly Dictionary<PluId, PluIdGraph> graphs;
    private readonly IPluProvider pluProvider;
    private readonly VertexCache<PluId> vertexCache;
    private readonly CyroRex.StronglyConnectedComponents.StronglyConnectedComponentFinder<PluId> detector;

    public PluIdGraphs(IPluProvider pluProvider)
    {
        this.pluProvider = pluProvider ?? throw new System.ArgumentNullException(nameof(pluProvider));
        graphs = new Dictionary<PluId, PluIdGraph>();
        vertexCache = new VertexCache<PluId>();
        detector = new CyroRex.StronglyConnectedComponents.StronglyConnectedComponentFinder<PluId>();
    }

    public void AddRange(IEnumerable<Plu> plus)
    {
        foreach (Plu plu in plus)
        {
            Add(plu);
        }
    }

    public void Add(Plu plu)
    {
        PluId pluId = PluId.Create(plu);
        // A PluId may be added only once, so a second item with the same code and stock throws.
        if (graphs.ContainsKey(pluId))
        {
            throw new System.InvalidOperationException($"Boli nájdené viaceré tovary s číslom {pluId.Code} v sklade '{pluId.StockName}'.");
        }

        // The graph is registered before it is filled, and it stays registered if filling or cycle
        // detection throws.
        PluIdGraph graph = graphs[pluId] = new PluIdGraph();

        PopulateGraph(plu, graph);

        // Cycle detection.

        StronglyConnectedComponent<PluId>? foundCycle = detector.DetectCycle(graph).FirstOrDefault(i => i.IsCycle);

        // Only the first vertex of the first cyclic component is named in the message.
        if (foundCycle is not null)
        {
            PluId problemElement = foundCycle.First().Value;
            throw new System.InvalidOperationException($"V receptúrnom zozname k tovaru s číslom {problemElement.Code} v sklade '{problemElement.StockName}' bola nájdená referencia na rovnaký tovar.");
        }
    }

    private void PopulateGraph(Plu plu, PluIdGraph graph)
    {
        if (plu is null) throw new System.ArgumentNullException(nameof(plu));

        // plu
        // |-->receipt
        //    |-->receiptPlu1
        //    |   |-->receiptPlu1 receipt
        //    |-->receiptPlu2
        //        |-->receiptPlu2 receipt.

        PluId pluId = PluId.Create(plu);
        // The vertex comes from the shared cache, so dependency edges added here are visible from
        // every graph that reuses it.
        Vertex<PluId> vertex = vertexCache.GetOrCreate(v => v.Value == pluId, () => new Vertex<PluId>(pluId));

        // A vertex already in this graph is not walked again. This check stops the recursion on
        // shared components and on cycles such as A to B to A, which are left for the detector in
        // Add.
        if (graph.Contains(vertex))
        {
            return;
        }

        graph.Add(vertex);

        // A null or empty receipt makes the item a leaf vertex.
        PluReceipt receipt = plu.Receipt;
        if (receipt?.Count > 0)
        {
            foreach (PluReceiptItem receiptItem in receipt)
            {
                PluId receiptItemPluId = receiptItem.PluId;
                // A direct self-reference is rejected here, before the lookup. Longer cycles are
                // found later by the detector.
                if (receiptItemPluId == pluId)
                {
                    throw new System.InvalidOperationException($"Plu (code {pluId.Code}, from stock {pluId.StockName} contains self reference.");
                }

                // Every component must resolve through the provider, otherwise the whole Add
                // fails.
                if (!this.pluProvider.TryGetPlu(receiptItemPluId, out Plu? receiptPlu))
                {
                    throw new System.InvalidOperationException($"Plu with code {receiptItemPluId.Code}, from stock {receiptItemPluId.StockName} is not found.");
                }

                Vertex<PluId> receiptPluVertex = this.vertexCache.GetOrCreate(
                    v => v.Value == receiptItemPluId,
                    () => new Vertex<PluId>(receiptItemPluId));

                vertex.Dependencies.Add(receiptPluVertex);
                // The walk is depth-first. For item A with components B and C, where B also uses
                // C, vertices are added in the order A, B, C. The later visit to C from A only
                // adds the edge from A to C.
                this.PopulateGraph(receiptPlu, graph);
            }
        }
    }

    public bool TryGetGraph(Plu plu, [NotNullWhen(true)] out PluIdGraph? graph)
    {
        return TryGetGraph(PluId.Create(plu), out graph);
    }

    public bool TryGetGraph(PluId pluId, [NotNullWhen(true)] out PluIdGraph? graph)
    {
        return this.graphs.TryGetValue(pluId, out graph);
    }
}
