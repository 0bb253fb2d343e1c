/*
 * Exposes an optional sequence number, where null means none is set.
 */
namespace CyroRex.Portos.Core.Models
{
    public interface IMayHaveSequenceNumber
    {
        int? SequenceNumber { get; }
    }
}
