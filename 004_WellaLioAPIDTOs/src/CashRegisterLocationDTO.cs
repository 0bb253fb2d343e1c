/*
 * Holds a cash register code with a polymorphic location and maps both to the CashRegisterLocation
 * model.
 */
using Newtonsoft.Json;

namespace WellaLio.API.DTOs
{
	[JsonObject(MemberSerialization.OptIn)]
	public class CashRegisterLocationDTO : RegistrationRequestDataDTO
	{
		[JsonProperty(Required = Required.Always)]
		public LocationDTO Location { get; set; }

		/// <summary>
		/// Unlike CashRegisterReceiptDTO.ToReceipt, this runs no validator itself, so callers
		/// validate first.
		/// </summary>
		public CashRegisterLocation ToModel()
		{
			var location = this.Location.ToLocation();

			return new CashRegisterLocation((ORPCode)this.CashRegisterCode, location);
		}
	}
}
