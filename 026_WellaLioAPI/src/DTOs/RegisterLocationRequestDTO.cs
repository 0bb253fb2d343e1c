/*
 * Converts cash-register location registration requests between the model and JSON forms and
 * validates them. The model-taking constructor picks a concrete location DTO from the location's
 * type. Subclasses redeclare Data with a narrower type over the same base slot.
 * ToRegisterLocationRequest runs the validator before converting back. Each request variant has
 * its own validator that requires Data and checks it with the matching location validator.
 */
using CommunityToolkit.Diagnostics;
using FluentValidation;

using Newtonsoft.Json;
using WellaLio;
using WellaLio.API;
using WellaLio.API.DTOs;
using WellaLio.Validation;

namespace WellaLio.API.DTOs
{
	[JsonObject(MemberSerialization.OptIn)]
	public class RegisterLocationRequestDTO : RegisterRequestDTO
	{
		public RegisterLocationRequestDTO()
		{
		}

		/// <summary>
		/// The base class's parameterless constructor runs here, so only ExternalId and Data are
		/// set from the request.
		/// </summary>
		public RegisterLocationRequestDTO(RegisterLocationRequest request)
		{
			Guard.IsNotNull(request, nameof(request));

			// Dispatches on Location.Type. GPS yields coordinates, Address yields a physical
			// address and Other yields an other-location DTO; each keeps the cash register code.
			// Any other enum value throws ArgumentOutOfRangeException.
			CashRegisterLocationDTO data = request.Data.Location.Type switch
			{
				LocationType.GPS => new CashRegisterGpsLocationDTO
				{
					CashRegisterCode = request.Data.CashRegisterCode,
					Location = new GeoCoordinatesDTO
					(
						request.Data.Location.GetGeoCoordinates()
					)
				},
				LocationType.Address => new CashRegisterPhysicalAddressLocationDTO
				{
					CashRegisterCode = request.Data.CashRegisterCode,
					Location = new PhysicalAddressDTO
					(
						request.Data.Location.GetPhysicalAddress()
					)
				},
				LocationType.Other => new CashRegisterOtherLocationDTO()
				{
					CashRegisterCode = request.Data.CashRegisterCode,
					Location = new OtherLocationDTO
					(
						request.Data.Location.GetOther()
					)
				},
				_ => throw new System.ArgumentOutOfRangeException()
			};

			ExternalId = request.ExternalId;
			Data = data;
		}

		/// <summary>
		/// Hides the base Data but stores into the same base slot. The getter casts, so an object
		/// stored through a less specific Data property must be a CashRegisterLocationDTO, or the
		/// getter throws InvalidCastException.
		/// </summary>
		[JsonProperty(Required = Required.Always)]
		public new CashRegisterLocationDTO Data
		{
			get => (CashRegisterLocationDTO)base.Data;
			set => base.Data = value;
		}

		public RegisterLocationRequest ToRegisterLocationRequest()
		{
			// Validation runs before Data is dereferenced, so the conversion below only sees DTOs
			// that the validator has accepted.
			this.EnsureValidity<RegisterLocationRequestDTOValidator, RegisterLocationRequestDTO>();

			CashRegisterLocation cashRegisterLocation = Data.ToCashRegisterLocation();
			RegisterLocationRequest request = new RegisterLocationRequest(ExternalId, cashRegisterLocation);

			return request;
		}
	}

	/// <summary>
	/// Derives from FluentValidator directly, not from the generic
	/// RegisterLocationRequestDTOValidator&lt;T&gt; further down.
	/// </summary>
	public sealed class RegisterLocationRequestDTOValidator : FluentValidator<RegisterLocationRequestDTO>
	{
		/// <summary>
		/// Shared instance, so callers need not allocate a validator per check.
		/// </summary>
		public static RegisterLocationRequestDTOValidator Instance { get; } = new RegisterLocationRequestDTOValidator();

		public RegisterLocationRequestDTOValidator()
		{
			// When applies to the whole chain, so the ID.IsValid check only runs for a non-null
			// ExternalId.
			RuleFor(m => m.ExternalId)
				.Cascade(CascadeMode.Stop)
				.NotNull(m => m.ExternalId)
				.Must(ID.IsValid)
				.When(m => m.ExternalId != null);

			// Without a Stop cascade on this rule, the NotNull failure is reported and the nested
			// location validator is still attached.
			RuleFor(m => m.Data)
				.NotNull(x => x.Data)
				.SetValidator(CashRegisterLocationDTOValidator.Instance);
		}
	}

	/// <summary>
	/// Adds no rules of its own; it only fixes T to location request DTOs, and each subclass adds
	/// its Data rule.
	/// </summary>
	public abstract class RegisterLocationRequestDTOValidator<T> : RegisterRequestDTOValidator<T> where T : RegisterLocationRequestDTO
	{
		protected RegisterLocationRequestDTOValidator()
			: base()
		{
		}
	}

	[JsonObject(MemberSerialization.OptIn)]
	public sealed class RegisterGpsLocationRequestDTO : RegisterLocationRequestDTO
	{
		/// <summary>
		/// Narrows Data to GPS locations; reading it throws InvalidCastException if a different
		/// location DTO was stored through a base reference.
		/// </summary>
		[JsonProperty(Required = Required.Always)]
		public new CashRegisterGpsLocationDTO Data
		{
			get => (CashRegisterGpsLocationDTO)base.Data;
			set => base.Data = value;
		}
	}

	public sealed class RegisterGpsLocationRequestDTOValidator : RegisterLocationRequestDTOValidator<RegisterGpsLocationRequestDTO>
	{
		public static RegisterGpsLocationRequestDTOValidator Instance { get; } = new RegisterGpsLocationRequestDTOValidator();

		public RegisterGpsLocationRequestDTOValidator()
		{
			// Stop cascade: a null Data is reported once and the GPS location validator is
			// skipped; a new child validator is created for each validator instance.
			RuleFor(m => m.Data)
				.Cascade(CascadeMode.Stop)
				.NotNull(x => x.Data)
				.SetValidator(new CashRegisterGpsLocationDTOValidator());
		}
	}

	[JsonObject(MemberSerialization.OptIn)]
	public sealed class RegisterPhysicalAddressLocationRequestDTO : RegisterLocationRequestDTO
	{
		[JsonProperty(Required = Required.Always)]
		public new CashRegisterPhysicalAddressLocationDTO Data
		{
			get => (CashRegisterPhysicalAddressLocationDTO)base.Data;
			set => base.Data = value;
		}
	}

	public sealed class RegisterPhysicalAddressLocationRequestDTOValidator : RegisterLocationRequestDTOValidator<RegisterPhysicalAddressLocationRequestDTO>
	{
		public static RegisterPhysicalAddressLocationRequestDTOValidator Instance { get; } = new RegisterPhysicalAddressLocationRequestDTOValidator();

		public RegisterPhysicalAddressLocationRequestDTOValidator()
		{
			// Same pattern as the GPS rule, but with the physical-address location validator.
			RuleFor(m => m.Data)
				.Cascade(CascadeMode.Stop)
				.NotNull(x => x.Data)
				.SetValidator(new CashRegisterPhysicalAddressLocationDTOValidator());
		}
	}

	[JsonObject(MemberSerialization.OptIn)]
	public sealed class RegisterOtherLocationRequestDTO : RegisterLocationRequestDTO
	{
		[JsonProperty(Required = Required.Always)]
		public new CashRegisterOtherLocationDTO Data
		{
			get => (CashRegisterOtherLocationDTO)base.Data;
			set => base.Data = value;
		}
	}

	public sealed class RegisterOtherLocationRequestDTOValidator : RegisterLocationRequestDTOValidator<RegisterOtherLocationRequestDTO>
	{
		public static RegisterOtherLocationRequestDTOValidator Instance { get; } = new RegisterOtherLocationRequestDTOValidator();

		public RegisterOtherLocationRequestDTOValidator()
		{
			// Same pattern, using the other-location validator.
			RuleFor(m => m.Data)
				.Cascade(CascadeMode.Stop)
				.NotNull(x => x.Data)
				.SetValidator(new CashRegisterOtherLocationDTOValidator());
		}
	}
}
