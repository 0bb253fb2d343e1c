using System;
using Newtonsoft.Json;
using WellaLio;
using WellaLio.Core.Data;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Client.DTOs
{
    /// <summary>
    /// Data transfer object for registration request data.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public abstract class RegistrationRequestDataDTO
    {
        /// <summary>
        /// Creates new instance of the <see cref="RegistrationRequestDataDTO"/>.
        /// </summary>
        protected RegistrationRequestDataDTO() { }

        /// <summary>
        /// Creates new instance of the <see cref="RegistrationRequestDataDTO"/>.
        /// </summary>
        protected RegistrationRequestDataDTO(RegistrationRequestData data)
        {
            // The base of every receipt DTO starts here, so a null receipt reaching any derived
            // constructor is rejected at this point first, with the parameter name "data".
            if (data is null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            // Only the fields shared by all registration requests are copied here; derived DTOs
            // copy their own fields after this constructor returns.
            CreateDate = data.CreateDate;
            DIC = data.DIC;
            CashRegisterCode = data.CashRegisterCode;
        }


        /// <summary>
        /// Operation call date.
        /// </summary>
        [JsonProperty("createDate", Required = Required.Always)]
        public DateTimeOffset CreateDate { get; set; }

        /// <summary>
        /// Indentification number (DIC).
        /// </summary>
        [JsonProperty("dic", Required = Required.Always)]
        public string DIC { get; set; }

        /// <summary>
        /// Cash register code (ORP).
        /// </summary>
        [JsonProperty("cashRegisterCode", Required = Required.Always)]
        public string CashRegisterCode { get; set; }
    }
}
