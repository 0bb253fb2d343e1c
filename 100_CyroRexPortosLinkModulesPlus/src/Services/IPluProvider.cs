/*
 * Looks up a Plu by PluId; the out value is not null whenever the method returns true.
 */
using System.Diagnostics.CodeAnalysis;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Link.Modules.Plus.Services;

internal interface IPluProvider
{
    bool TryGetPlu(PluId pluId, [NotNullWhen(true)] out Plu? plu);
}
