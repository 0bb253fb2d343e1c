using CyroRex.mPOS.Core.Models.Security;

namespace CyroRex.mPOS.Core.Models.Deltas
{
    public class CustomerDelta : Delta<Customer>
    {
        public CustomerDelta(Customer customer, Customer originalCustomer)
            : base(customer, originalCustomer)
        {
        }

        /// <summary>
        /// The credit differs from the stored one; a new customer's starting credit counts as a change.
        /// </summary>
        public bool IsCreditChanged => !Equals(this.Instance?.Credit, this.OriginalInstance?.Credit);

        public bool IsDiscountRateChanged => !Equals(this.Instance?.DiscountRate, this.OriginalInstance?.DiscountRate);

        /// <summary>
        /// Requires the role of the change, and the roles to set the credit and the discount when they change.
        /// </summary>
        public void Authorize(PortosPrincipal user)
        {
            user.RequireRole(this.IsNew ? Roles.CustomerCreate : this.IsUpdated ? Roles.CustomerUpdate : Roles.CustomerDelete);

            if (this.Instance != null && this.IsCreditChanged)
                user.RequireRole(Roles.CustomerSetCredit);

            if (this.Instance != null && this.IsDiscountRateChanged)
                user.RequireRole(Roles.CustomerSetDiscount);
        }
    }
}
