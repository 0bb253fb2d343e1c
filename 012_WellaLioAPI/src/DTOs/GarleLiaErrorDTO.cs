/*
 * Gives the JSON shape of an error, with a required Message and an optional Code. The model
 * constructor copies both and rejects null. The parameterless one leaves both for the deserializer
 * to fill.
 */
using System;
using Newtonsoft.Json;
using WellaLio.Core.Data;

namespace WellaLio.API.DTOs
{
	[JsonObject(MemberSerialization.OptIn)]
	public class GarleLiaErrorDTO
	{
		public GarleLiaErrorDTO()
		{ }

		public GarleLiaErrorDTO(GarleLiaError model)
		{
			if (model == null) throw new ArgumentNullException(nameof(model));
			Message = model.Message;
			Code = model.Code;
		}

		[JsonProperty(Required = Required.Always)]
		public string Message { get; set; }

		[JsonProperty]
		public int? Code { get; set; }
	}
}
