/*
 * Resolves a VatCategory to its VatRate in the Try style, returning false when no rate is
 * resolved.
 */
using System.Diagnostics.CodeAnalysis;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Link.Modules.Plus.Services;

internal interface IVatRateProvider
{
    bool TryGetVatRate(VatCategory category, out VatRate rate);
}
