/*
 * Describes an order endpoint by name, address and type string, with its settings and an active
 * flag.
 */
namespace CyroRex.mPOS.Core.Models
{
    public interface IOrderEndpoint
    {
        bool IsActive { get; }
        string Name { get; }
        string Address { get; }
        string Type { get; }
        IOrderEndpointSettings Settings { get; }
    }
}
