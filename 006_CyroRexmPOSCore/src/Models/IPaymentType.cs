/*
 * A payment type keyed by a byte number, with a category, an active flag, a description and a
 * changeable flag.
 */
namespace CyroRex.mPOS.Core.Models
{
    public interface IPaymentType
    {
        byte Number { get; }

        PaymentTypeCategory Category { get; }

        bool IsActive { get; }

        string Description { get; }

        bool IsChangeable { get; }
    }
}
