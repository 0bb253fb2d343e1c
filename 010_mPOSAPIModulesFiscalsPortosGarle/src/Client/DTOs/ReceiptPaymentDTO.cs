/*
 * Maps a payment line, made of a name and an amount, between the core ReceiptPayment and its JSON
 * form. Both keys are required, so a null name fails serialization and a missing key fails
 * deserialization.
 */
using System;
using Newtonsoft.Json;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Client.DTOs
{
    [JsonObject(MemberSerialization.OptIn)]
    internal sealed class ReceiptPaymentDTO
    {
        public ReceiptPaymentDTO()
        { }

        /// <summary>
        /// Chains to the parameterless constructor, then rejects a null payment before copying.
        /// </summary>
        public ReceiptPaymentDTO(WellaLio.Core.Data.ReceiptPayment payment)
            : this()
        {
            if(payment is null)
                throw new ArgumentNullException(nameof(payment));

            this.Name = payment.Name;
            this.Amount = payment.Amount;
        }

        [JsonProperty("name", Required = Required.Always)]
        public string Name { get; set; }
        [JsonProperty("amount", Required = Required.Always)]
        public decimal Amount { get; set; }


        internal WellaLio.Core.Data.ReceiptPayment ToModel()
        {
            return new WellaLio.Core.Data.ReceiptPayment(this.Name, this.Amount);
        }
    }
}
