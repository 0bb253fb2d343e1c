using WellaLio.Core.Data;

namespace WellaLio.Core.Services
{
    /// <summary>
    /// Filter holding only a cash register code; the property has no default, so an unset filter
    /// carries whatever default ORPCode has.
    /// </summary>
    public sealed class CertificateFilter
    {
        /// <summary>
        /// Gets or sets kód formátu ORP_kód. 
        /// </summary>
        /// <value>
        /// The cash register code.
        /// </value>
        public ORPCode CashRegisterCode { get; set; }
    } 
}
