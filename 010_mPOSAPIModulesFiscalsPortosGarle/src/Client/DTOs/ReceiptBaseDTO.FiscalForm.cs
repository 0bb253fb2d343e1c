using System;
using Newtonsoft.Json;
using WellaLio;
using WellaLio.Core.Data;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Client.DTOs
{
    /// <summary>
    /// Base receipt data transfer object.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    internal abstract class ReceiptBaseDTO : RegistrationRequestDataDTO
    {
        /// <summary>
        /// Creates new instance of the <see cref="ReceiptBaseDTO"/> for serialization.
        /// </summary>
        protected ReceiptBaseDTO() { }

        /// <summary>
        /// Creates new instance of the <see cref="ReceiptBaseDTO"/>.
        /// </summary>
        protected ReceiptBaseDTO(ReceiptBase receipt)
            : base(receipt)
        {
            // The base constructor runs before this check and already rejects a null receipt.
            if (receipt is null)
            {
                throw new ArgumentNullException(nameof(receipt));
            }

            // These fields are shared by all receipt kinds; the shared request fields are already
            // set by the base constructor.
            IssueDate = receipt.IssueDate;
            FiscalYear = receipt.FiscalYear;
            DSN = receipt.DSN;
            TCR = receipt.TCR;
            ExternalId = receipt.ExternalId;
        }
        

        /// <summary>
        /// Operation issue date.
        /// </summary>
        [JsonProperty("issueDate", Required = Required.Always)]
        public DateTimeOffset IssueDate { get; set; }

        /// <summary>
        /// Fiscal year in which the operation occured.
        /// </summary>
        [JsonProperty("fiscalYear", Required = Required.Always)]
        public uint FiscalYear { get; set; }

        /// <summary>
        /// Day Serial Number - operation number. Must be in range of 1-99999999.
        /// It is an incremental counter which keeps track of the number of operations
        /// during the business day. This value must be kept on the POS side. It is reset
        /// to zero (0) when a Z report is triggered.
        /// </summary>
        [JsonProperty("dsn", Required = Required.Always)]
        public uint DSN { get; set; }

        /// <summary>
        /// Type of cash register (TCR).
        /// </summary>
        [JsonProperty("tcr", Required = Required.Always)]
        public string TCR { get; set; }

        /// <summary>
        /// External identifier of the receipt.
        /// </summary>
        [JsonProperty("externalId", Required = Required.Always)]
        public string ExternalId { get; set; }
    }
}
