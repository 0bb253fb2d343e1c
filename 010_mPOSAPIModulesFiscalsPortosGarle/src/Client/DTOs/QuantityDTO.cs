/*
 * Maps a quantity between the core model and its JSON form, copying the amount and unit in both
 * directions through the constructor and ToModel.
 */
using Newtonsoft.Json;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Client.DTOs
{
    [JsonObject(MemberSerialization.OptIn)]
    internal sealed class QuantityDTO
    {
        public QuantityDTO()
        { }

        public QuantityDTO(WellaLio.Core.Data.Quantity quantity)
        {
            this.Amount = quantity.Amount;
            this.Unit = quantity.Unit;
        }

        [JsonProperty("amount", Required = Required.Always)]
        public decimal Amount { get; set; }
        /// <summary>
        /// DisallowNull lets the unit key be missing on read but fails on an explicit null.
        /// </summary>
        [JsonProperty("unit", Required = Required.DisallowNull)]
        public string Unit { get; set; }


        internal WellaLio.Core.Data.Quantity ToModel()
        {
            return new WellaLio.Core.Data.Quantity(this.Amount, this.Unit);
        }
    }
}
