namespace CyroRex.Portos.Core.Models
{
    /// <summary>
    /// Kind of company address; zero means the kind is not set.
    /// </summary>
    public enum CompanyAddressType
    {
        /// <summary>
        /// Default value for an address whose kind is not set.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// The address of the company's office.
        /// </summary>
        Office,

        /// <summary>
        /// The company's billing address.
        /// </summary>
        Billing,

        /// <summary>
        /// The company's shipping address.
        /// </summary>
        Shipping,

        /// <summary>
        /// Any other company's address.
        /// </summary>
        Other
    }
}
