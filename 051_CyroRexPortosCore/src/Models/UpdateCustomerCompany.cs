/*
 * Holds a customer company update as four Setting-wrapped fields (name, CRN, VAT id and tax id),
 * with DeepClone built on the copy constructor.
 */
namespace CyroRex.Portos.Core.Models
{
    using System;
    using CyroRex.Configuration;
    using CyroRex.Data;

    public class UpdateCustomerCompany : IDeepCloneable<UpdateCustomerCompany>
    {
        public UpdateCustomerCompany()
            : base()
        { }

        /// <summary>
        /// Throws ArgumentNullException for a null source, and otherwise assigns all four fields
        /// from it.
        /// </summary>
        public UpdateCustomerCompany(UpdateCustomerCompany update)
        {
            if (update == null)
            {
                throw new ArgumentNullException(nameof(update));
            }

            this.Name = update.Name;
            this.CRN = update.CRN;
            this.VatId = update.VatId;
            this.TaxId = update.TaxId;
        }

        public Setting<string> Name { get; set; }

        public Setting<string> CRN { get; set; }

        public Setting<string> VatId { get; set; }

        public Setting<string> TaxId { get; set; }

        public UpdateCustomerCompany DeepClone()
        {
            return new UpdateCustomerCompany(this);
        }

        /// <summary>
        /// The non-generic IDeepCloneable member forwards to the typed DeepClone, so both return
        /// the same kind of copy.
        /// </summary>
        object IDeepCloneable.DeepClone()
        {
            return this.DeepClone();
        }
    }
}
