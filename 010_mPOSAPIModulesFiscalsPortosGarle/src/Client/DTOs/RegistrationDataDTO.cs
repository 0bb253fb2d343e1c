/*
 * Root of the outgoing registration DTOs, holding the required cash register code.
 */
using System;
using Newtonsoft.Json;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Client.DTOs
{
    [JsonObject(MemberSerialization.OptIn)]
    internal abstract class RegistrationDataDTO
    {
        public RegistrationDataDTO()
        { }
        /// <summary>
        /// Throws ArgumentNullException for null data before copying the code; a null code is
        /// accepted here but fails when the DTO is serialized.
        /// </summary>
        public RegistrationDataDTO(WellaLio.RegistrationData data)
        {
            if(data is null)
                throw new ArgumentNullException(nameof(data));

            this.CashRegisterCode = data.CashRegisterCode;
        }

        [JsonProperty("cashRegisterCode", Required = Required.Always)]
        public string CashRegisterCode { get; set; }
    }
}
