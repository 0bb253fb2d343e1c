namespace CyroRex.Portos.Core.Models
{
    /// <summary>
    /// Payment type, identified by a byte number.
    /// </summary>
    public interface IPaymentType
    {
        /// <summary>
        /// Byte, so numbers range from 0 to 255.
        /// </summary>
        byte Number { get; }
        PaymentTypeCategory Category { get; }
        bool IsActive { get; }

        /// <summary>
        /// Gets payment type name. For example: "Cash", "Card" etc...
        /// </summary>
        string Description { get; }

        bool IsChangeable { get; }
    }
}
