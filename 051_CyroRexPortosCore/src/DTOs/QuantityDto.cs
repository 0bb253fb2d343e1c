/*
 * Carries a decimal amount and a unit string between the Quantity value and its serializable form.
 * It converts in both directions and supports deep cloning through the generic and non-generic
 * IDeepCloneable interfaces.
 */
namespace CyroRex.Portos.Core.DTOs
{
    using CyroRex.Data;
    using CyroRex.Math;

    public sealed class QuantityDto : IDeepCloneable<QuantityDto>
    {
        internal decimal amount;
        internal string unit;

        public decimal Amount
        {
            get => amount;
            set => amount = value;
        }

        public string Unit
        {
            get => unit;
            set => unit = value;
        }

        /// <summary>
        /// Both members are a decimal and an immutable string, so copying the two fields is enough
        /// for a fully independent clone.
        /// </summary>
        public QuantityDto DeepClone()
        {
            return new QuantityDto
            {
                amount = amount,
                unit = unit
            };
        }

        public Quantity ToQuantity()
        {
            return new(amount, unit);
        }

        public static QuantityDto Create(Quantity quantity)
        {
            return new QuantityDto
            {
                amount = quantity.Amount,
                unit = quantity.Unit
            };
        }

        /// <summary>
        /// An empty Quantity? gives null; otherwise this delegates to the non-nullable Create
        /// overload.
        /// </summary>
        public static QuantityDto? Create(Quantity? quantity)
        {
            if (!quantity.HasValue) return null;
            return Create(quantity.Value);
        }

        /// <summary>
        /// The non-generic interface member returns the same typed clone, boxed as object.
        /// </summary>
        object IDeepCloneable.DeepClone()
        {
            return DeepClone();
        }
    }
}
