using CyroRex.Portos.Core.DTOs;
using CyroRex.Portos.Link.Business.Models.Synchronization;

namespace CyroRex.Portos.Link.Modules.Customers.Models;

/// <summary>
/// An imported customer row: matched to an existing account by its id, else by its card serial number.
/// </summary>
internal interface IPartialCustomer : IPartial<CustomerDto>
{
    object? GetId();

    string? CardSerialNumber { get; }
}
