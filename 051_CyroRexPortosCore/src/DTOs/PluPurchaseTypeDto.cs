using CyroRex.Data;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.DTOs
{
    /// <summary>
    /// Represents Plu purchase type information.
    /// </summary>
    public class PluPurchaseTypeDto : IDeepCloneable<PluPurchaseTypeDto>
    {
        /// <summary>
        /// Purchase type.
        /// </summary>
        public PurchaseType PurchaseType { get; set; }

        /// <summary>
        /// Flag indication if the purchase type is enabled or not.
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// Purchase type VAT category;
        /// </summary>
        public int? VatCategory { get; set; }


        /// <summary>
        /// Convert data into <see cref="PluPurchaseType"/> object.
        /// </summary>
        /// <returns>The object.</returns>
        public PluPurchaseType ToModel()
        {
            // The integer is cast to the VatCategory enum without a range check, so undefined
            // numbers pass through unchanged.
            return new PluPurchaseType()
            {
                PurchaseType = PurchaseType,
                Enabled = Enabled,
                VatCategory = (VatCategory?)VatCategory,
            };
        }

        /// <summary>
        /// The model is not null-checked; a null model throws a NullReferenceException.
        /// </summary>
        public static PluPurchaseTypeDto Create(PluPurchaseType model)
        {
            return new PluPurchaseTypeDto()
            {
                Enabled = model.Enabled,
                PurchaseType = model.PurchaseType,
                VatCategory = (int?)model.VatCategory,
            };
        }


        /// <inheritdoc/>
        public PluPurchaseTypeDto DeepClone()
        {
            // All members are value types, so a memberwise copy is already deep.
            return new PluPurchaseTypeDto()
            {
                PurchaseType = PurchaseType,
                Enabled = Enabled,
                VatCategory = VatCategory,
            };
        }

        object IDeepCloneable.DeepClone()
        {
            return DeepClone();
        }
    }
}
