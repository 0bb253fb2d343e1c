/*
 * Holds the vertices of one item's receipt graph. IsDependentOn is true when the id is a listed
 * vertex or is reachable from one.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using CyroRex.StronglyConnectedComponents;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Link.Modules.Plus.Models;

internal sealed class PluIdGraph : System.Collections.Generic.List<Vertex<PluId>>
{
    public bool IsDependentOn(PluId pluId)
    {
        return this.Any(i => i.Value.Equals(pluId) || i.Dependencies.Any(o => o.IsDependentOn(pluId)));
    }
}
