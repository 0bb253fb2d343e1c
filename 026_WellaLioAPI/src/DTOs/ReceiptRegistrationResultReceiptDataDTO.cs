/*
 * Carries only a registered receipt's Id between the result model and JSON, with a conversion in
 * each direction.
 */
using Newtonsoft.Json;
using WellaLio.API;
using System;

namespace WellaLio.API.DTOs
{
	[JsonObject(MemberSerialization.OptIn)]
	public sealed class ReceiptRegistrationResultReceiptDataDTO
	{
		public ReceiptRegistrationResultReceiptDataDTO()
		{
		}

		public ReceiptRegistrationResultReceiptDataDTO(ReceiptRegistrationResultReceiptData data)
		{
			if (data is null)
			{
				throw new ArgumentNullException(nameof(data));
			}

			Id = data.Id;
		}

		/// <summary>
		/// Required.Always, so JSON without a non-null Id fails to deserialize.
		/// </summary>
		[JsonProperty(Required = Required.Always)]
		public string Id { get; set; }

		public ReceiptRegistrationResultReceiptData ToReceiptRegistrationResultReceiptData()
		{
			ReceiptRegistrationResultReceiptData data = new ReceiptRegistrationResultReceiptData(Id);
			return data;
		}
	}
}
