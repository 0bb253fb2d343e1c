/*
 * Partial OrderEndpoint record used in synchronization that exposes its name directly.
 */
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Link.Business.Models.Synchronization;

namespace CyroRex.Portos.Link.Modules.Plus.Models;

internal interface IPartialOrderEndpoint : IPartial<OrderEndpoint>
{
    string Name { get; }
}
