/*
 * Converts a customer identification between the domain Customer and its JSON form in both
 * directions. The constructor flattens the id to a string, and ToModel rebuilds a Customer from
 * that string and the id type.
 */
using System;
using Newtonsoft.Json;
using WellaLio;
using WellaLio.Core.Data;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Client.DTOs
{
    [JsonObject(MemberSerialization = MemberSerialization.OptIn)]
    internal sealed class CustomerDTO
    {
        public CustomerDTO()
        {
        }

        public CustomerDTO(Customer customer)
        {
            if (customer == null)
            {
                throw new ArgumentNullException(nameof(customer));
            }

            Id = (String)customer.Id;
            Type = customer.Type;
        }

        /// <summary>
        /// Identifikačné údaje zákazníka.
        /// </summary>
        [JsonProperty("id", Required = Required.Always)]
        public String Id { get; set; }

        /// <summary>
        /// Typ identifikačného údaja zákazníka.
        /// </summary>
        [JsonProperty("type", Required = Required.Always)]
        public CustomerIdType Type { get; set; }

        /// <summary>
        /// Reverses the constructor by converting the string back to a CustomerId. Both fields are
        /// Required.Always, so a deserialized DTO always has them present.
        /// </summary>
        internal Customer ToModel()
        {
            return new Customer((CustomerId)Id, Type);
        }
    }
}
