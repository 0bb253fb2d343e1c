/*
 * Checks that a PLU's receipt does not lead back to a PLU already in its chain, either directly or
 * through the receipts of other PLUs. ValidatePluRecipe builds a dependency graph by calling
 * CreateGraph. CreateGraph loads each receipt item from the repository and recurses into it. All
 * calls share one vertex cache, so each PluId maps to a single vertex. Strongly connected
 * component detection then runs over the finished graph, and any cyclic component is rejected.
 * Direct self-references and receipt items missing from the repository are rejected while the
 * graph is built.
 */
using CyroRex.mPOS.Core.Interfaces.Repositories;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Resources;
using CyroRex.StronglyConnectedComponents;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Core.Helpers
{
    internal class PluReceiptHelper
    {
        private readonly IPluRepository plus;

        public PluReceiptHelper(IPluRepository pluRepository)
        {
            this.plus = pluRepository ?? throw new ArgumentNullException(nameof(pluRepository));
        }

        public async Task ValidatePluRecipe(Plu plu, CancellationToken cancellationToken)
        {
            if (plu is null) throw new ArgumentNullException(nameof(plu));
            // Only the root PLU must have a receipt; PLUs reached by recursion may have none and
            // simply become leaf vertices.
            if (plu.Receipt is null) throw new ArgumentException("Plu has no receipt to validate.", nameof(plu));

            var graphDetector = new StronglyConnectedComponentFinder<PluId>();
            var vertexCache = new VertexCache<PluId>();
            var graph = new List<Vertex<PluId>>();

            await this.CreateGraph(plu, vertexCache, graph, cancellationToken);
            var components = graphDetector.DetectCycle(graph);
            var cycles = from i in components
                         where i.IsCycle
                         select i;

            // Any cyclic component fails the whole validation, e.g. A's receipt uses B and B's
            // receipt uses A.
            if (cycles.Any()) throw new InvalidOperationException(Messages.PluRecieptContainsSelfReference);
        }

        private async Task CreateGraph(Plu plu, VertexCache<PluId> vertexCache, IList<Vertex<PluId>> graph, CancellationToken cancellationToken)
        {
            if (plu is null) throw new ArgumentNullException(nameof(plu));

            var pluId = PluId.Create(plu);
            // GetOrCreate returns the existing vertex for this PluId when there is one, so a PLU
            // used by several receipts is one shared node and the edges can close a loop.
            var pluVertex = vertexCache.GetOrCreate(v => v.Value == pluId, () => new Vertex<PluId>(pluId));
            graph.Add(pluVertex);

            var receipt = plu.Receipt;
            if (receipt?.Count > 0)
            {
                foreach (var item in receipt)
                {
                    var receiptItemPluId = item.PluId;
                    // A receipt that names its own PLU is rejected here at once, before any
                    // repository lookup.
                    if (receiptItemPluId == pluId)
                    {
                        throw new InvalidOperationException(String.Format(Messages.PluRecieptContainsSelfReferenceFormat, pluId.Code, pluId.StockName));
                    }

                    var pluReceiptItem = await this.plus.Get(receiptItemPluId, cancellationToken);

                    // A receipt item whose PLU cannot be loaded stops validation; otherwise the
                    // graph would have an edge with nothing behind it.
                    if (pluReceiptItem is null)
                    {
                        throw new InvalidOperationException(String.Format(Messages.PluWithCodeAndStockNameNotFoundFormat, receiptItemPluId.Code, receiptItemPluId.StockName));
                    }

                    var dependency = vertexCache.GetOrCreate(v => v.Value == receiptItemPluId, () => new Vertex<PluId>(receiptItemPluId));
                    pluVertex.Dependencies.Add(dependency);

                    // A PLU already in the graph is not descended into again, so a receipt loop ends
                    // here; the cycle check in ValidatePluRecipe runs once the graph is finished.
                    if (!graph.Contains(dependency))
                    {
                        await this.CreateGraph(pluReceiptItem, vertexCache, graph, cancellationToken);
                    }
                }
            }
        }
    }
}
