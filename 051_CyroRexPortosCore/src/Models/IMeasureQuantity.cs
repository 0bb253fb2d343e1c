/*
 * A decimal amount paired with the MeasureUnit it is measured in.
 */
namespace CyroRex.Portos.Core.Models
{
    public interface IMeasureQuantity
    {
        decimal Amount { get; }
        MeasureUnit Unit { get; }
    }
}
