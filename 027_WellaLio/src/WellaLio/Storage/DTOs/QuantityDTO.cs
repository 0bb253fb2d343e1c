/*
 * Copies a quantity's decimal amount and optional unit, and rebuilds it from them.
 */
using WellaLio.Core.Data;
#nullable enable


namespace WellaLio.Storage.DTOs;

internal sealed class QuantityDTO
{
    public QuantityDTO()
    {
    }
    public QuantityDTO(Quantity model)
    {
        Amount = model.Amount;
        Unit = model.Unit;
    }

    public decimal Amount { get; set; }
    public string? Unit { get; set; }

    public Quantity ToQuantity()
    {
        // A null unit picks the amount-only constructor, so no null unit is passed to Quantity.
        if (Unit is null)
        {
            return (new Quantity(Amount));
        }

        return (new Quantity(Amount, Unit));
    }
}
