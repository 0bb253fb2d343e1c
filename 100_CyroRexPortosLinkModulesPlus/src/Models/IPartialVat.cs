/*
 * Partial VatModel record used in synchronization that exposes its VatCategory directly.
 */
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Link.Business.Models.Synchronization;

namespace CyroRex.Portos.Link.Modules.Plus.Models;

internal interface IPartialVat : IPartial<VatModel>
{
    VatCategory Category { get; }
}
