/*
 * Pairs a VAT category with a VAT rate, both exposed read-only.
 */
namespace CyroRex.Portos.Core.Models
{
    public interface IVatInfo
    {
        VatCategory Category { get; }

        VatRate Rate { get; }
    }
}
