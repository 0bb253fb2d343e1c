/*
 * Read-only description of an order endpoint: activity flag, name, address, type and read-only
 * settings.
 */
using CyroRex.Portos.Core.Interfaces;

namespace CyroRex.Portos.Core.Models
{
    public interface IOrderEndpoint
    {
        bool IsActive { get; }

        string Name { get; }

        string Address { get; }

        string Type { get; }

        IReadOnlySettings Settings { get; }
    }
}
