/*
 * Holds the four editable company fields of a customer, which can be copied from another instance
 * or patched from an UpdateCustomerCompany. DeepClone returns a new instance built by the copy
 * constructor. Since all four fields are immutable strings, sharing their references is enough for
 * the copy to be independent.
 */
namespace CyroRex.Portos.Core.Models
{
    using CyroRex.Data;
    using System;

    public sealed class CreateUpdateCustomerCompany : IDeepCloneable<CreateUpdateCustomerCompany>
    {
        public CreateUpdateCustomerCompany()
        {
        }

        public CreateUpdateCustomerCompany(CreateUpdateCustomerCompany company)
        {
            if (company == null)
            {
                throw new ArgumentNullException(nameof(company));
            }

            Name  = company.Name;
            CRN   = company.CRN;
            VatId = company.VatId;
            TaxId = company.TaxId;
        }

        public string Name { get; set; }

        public string CRN { get; set; }

        public string VatId { get; set; }

        public string TaxId { get; set; }

        public CreateUpdateCustomerCompany DeepClone()
        {
            return new CreateUpdateCustomerCompany(this);
        }

        /// <summary>
        /// Throws on null before touching any field; otherwise each property changes only inside
        /// its own IfIsSet callback.
        /// </summary>
        public void Update(UpdateCustomerCompany update)
        {
            if (update == null)
            {
                throw new ArgumentNullException(nameof(update));
            }

            update.Name .IfIsSet(v => { Name  = v; });
            update.CRN  .IfIsSet(v => { CRN   = v; });
            update.VatId.IfIsSet(v => { VatId = v; });
            update.TaxId.IfIsSet(v => { TaxId = v; });
        }

        #region IDeepCloneable implementation

        object IDeepCloneable.DeepClone() => this.DeepClone();

        #endregion
    }
}
