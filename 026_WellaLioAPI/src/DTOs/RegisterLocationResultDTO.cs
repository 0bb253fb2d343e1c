/*
 * Maps a location registration result between model and JSON form, including its request and
 * response parts. Each part has a model-taking constructor and a method that rebuilds the model.
 * Request is expected to be present, while the response and error may be null. IsSuccessful and
 * the remaining base fields are carried by the base DTOs.
 */
using Newtonsoft.Json;
using WellaLio;
using WellaLio.API;
using System;

namespace WellaLio.API.DTOs
{
	[JsonObject(MemberSerialization.OptIn)]
	public sealed class RegisterLocationResultDTO : RegisterResultDTO
	{
		public RegisterLocationResultDTO()
		{
		}

		public RegisterLocationResultDTO(RegisterLocationResult model)
			: base(model)
		{
			if (model is null)
			{
				throw new ArgumentNullException(nameof(model));
			}

			// Request is only assigned when the model has one, but it is declared Required.Always,
			// so it must be non-null by the time the DTO is serialized.
			if (model.Request != null)
			{
				Request = new RegisterLocationResultRequestDTO(model.Request);
			}

			if (model.Response != null)
			{
				Response = new RegisterLocationResultResponseDTO(model.Response);
			}
		}

		[JsonProperty(Required = Required.Always)]
		public new RegisterLocationResultRequestDTO Request
		{
			get => (RegisterLocationResultRequestDTO)base.Request;
			set => base.Request = value;
		}

		[JsonProperty(Required = Required.AllowNull)]
		public new RegisterLocationResultResponseDTO Response
		{
			get => (RegisterLocationResultResponseDTO)base.Response;
			set => base.Response = value;
		}

		public RegisterLocationResult ToRegisterLocationResult()
		{
			// Request is dereferenced without a null check, while Response and Error propagate
			// null, so a result without a response or error still converts.
			RegisterLocationResultRequest request = Request.ToRegisterLocationResultRequest();
			RegisterLocationResultResponse response = Response?.ToRegisterLocationResultResponse();
			GarleLiaError error = Error?.ToGarleLiaError();

			RegisterLocationResult model = new RegisterLocationResult(request, response, error, IsSuccessful);
			return model;
		}
	}

	[JsonObject(MemberSerialization.OptIn)]
	public sealed class RegisterLocationResultRequestDTO : RegisterResultRequestDTO
	{
		public RegisterLocationResultRequestDTO()
		{
		}

		public RegisterLocationResultRequestDTO(RegisterLocationResultRequest model)
			: base(model)
		{
			if (model is null)
			{
				throw new ArgumentNullException(nameof(model));
			}

			// model.Data is wrapped unconditionally; the Id, ExternalId, Date and SendingCount
			// that the conversion below reads are left to the base constructor.
			Data = new LocationRegistrationDataDTO(model.Data);
		}

		[JsonProperty(Required = Required.Always)]
		public LocationRegistrationDataDTO Data { get; set; }

		/// <summary>
		/// Rebuilds the request from the inherited identifiers and counters plus the location
		/// converted back from Data.
		/// </summary>
		public RegisterLocationResultRequest ToRegisterLocationResultRequest()
		{
			LocationRegistrationRequestLocation locationRegistrationRequestLocation = Data.ToLocationRegistrationRequestLocation();
			RegisterLocationResultRequest decoratedRequest = new RegisterLocationResultRequest(
				Id, ExternalId, Date, SendingCount, locationRegistrationRequestLocation);

			return decoratedRequest;
		}
	}

	[JsonObject(MemberSerialization.OptIn)]
	public sealed class RegisterLocationResultResponseDTO : RegisterResultResponseDTO
	{
		public RegisterLocationResultResponseDTO()
		{
		}

		public RegisterLocationResultResponseDTO(RegisterLocationResultResponse model)
			: base(model)
		{
		}

		/// <summary>
		/// Only ProcessDate is carried into the model.
		/// </summary>
		public RegisterLocationResultResponse ToRegisterLocationResultResponse()
		{
			return new RegisterLocationResultResponse(ProcessDate);
		}
	}
}
