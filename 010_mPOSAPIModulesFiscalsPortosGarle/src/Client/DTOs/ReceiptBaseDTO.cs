/*
 * Abstract base for receipt payloads: it adds the receipt type and optional header and footer text
 * to the cash register code filled by RegistrationDataDTO.
 */
using System;
using Newtonsoft.Json;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Client.DTOs
{
    [JsonObject(MemberSerialization.OptIn)]
    internal abstract class ReceiptBaseDTO : RegistrationDataDTO
    {
        public ReceiptBaseDTO()
        { }
        /// <summary>
        /// The base constructor runs before this body and copies the cash register code; it also
        /// throws ArgumentNullException for a null receipt.
        /// </summary>
        public ReceiptBaseDTO(WellaLio.ReceiptBase receipt) : base(receipt)
        {
            if(receipt is null)
                throw new ArgumentNullException(nameof(receipt));

            this.HeaderText = receipt.HeaderText;
            this.FooterText = receipt.FooterText;
            this.ReceiptType = receipt.ReceiptType;
        }

        [JsonProperty("receiptType", Required = Required.Always)]
        public WellaLio.Core.Data.ReceiptType ReceiptType { get; set; }
        /// <summary>
        /// Header and footer keys are left out of the JSON when their text is null.
        /// </summary>
        [JsonProperty("headerText", NullValueHandling = NullValueHandling.Ignore)]
        public string HeaderText { get; set; }
        [JsonProperty("footerText", NullValueHandling = NullValueHandling.Ignore)]
        public string FooterText { get; set; }
    }
}
