/*
 * Partial Company record used in synchronization that exposes its CRN directly.
 */
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Link.Business.Models.Synchronization;

namespace CyroRex.Portos.Link.Modules.Plus.Models;

internal interface IPartialCompany : IPartial<Company>
{
    string CRN { get; }
}
