using System;
using FluentValidation;
using Newtonsoft.Json;
using WellaLio.Core.Data;
using WellaLio.Validation;

namespace WellaLio.API.DTOs
{
	/// <summary>
	/// A subject's identity as the tax authority registered it: tax numbers, name, the organization
	/// unit (cash register) and the seat.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public sealed class IdentityDTO
	{
		public IdentityDTO()
		{
		}

		public IdentityDTO(Identity identity)
		{
			if (identity == null)
				throw new ArgumentNullException(nameof(identity));

			DIC = identity.DIC;
			ICO = identity.ICO;
			ICDPH = identity.ICDPH;
			CorporateBodyFullName = identity.CorporateBodyFullName;
			// A missing unit or address stays null here. ToIdentity would then fail validation.
			OrganizationUnit = identity.OrganizationUnit != null ? new IdentityOrganizationUnitDTO(identity.OrganizationUnit) : null;
			PhysicalAddress = identity.PhysicalAddress != null ? new IdentityPhysicalAddressDTO(identity.PhysicalAddress) : null;
		}

		[JsonProperty(Required = Required.Always)]
		public string DIC { get; set; }

		[JsonProperty]
		public string ICO { get; set; }

		[JsonProperty]
		public string ICDPH { get; set; }

		[JsonProperty(Required = Required.Always)]
		public string CorporateBodyFullName { get; set; }

		[JsonProperty(Required = Required.Always)]
		public IdentityOrganizationUnitDTO OrganizationUnit { get; set; }

		[JsonProperty(Required = Required.Always)]
		public IdentityPhysicalAddressDTO PhysicalAddress { get; set; }

		public Identity ToIdentity()
		{
			// Validation must come first: OrganizationUnit and PhysicalAddress are dereferenced
			// below without null checks.
			WellaLio.Core.Validation.Helpers.Validator.EnsureValidity<IdentityDTOValidator, IdentityDTO>(this);

			// An empty ICO or ICDPH becomes null rather than being converted, matching the
			// validator, which checks them only when they are non-empty.
			var info = new IdentityInfo(DIC, CorporateBodyFullName, OrganizationUnit.ToIdentityOrganizationUnit(), PhysicalAddress.ToIdentityPhysicalAddress())
			{
				ICO = string.IsNullOrEmpty(ICO) ? null : (ICO)ICO,
				VatRegistration = string.IsNullOrEmpty(ICDPH) ? null : (VatNumber)ICDPH,
			};

			return new Identity(info);
		}
	}

	public sealed class IdentityDTOValidator : FluentValidator<IdentityDTO>
	{
		public IdentityDTOValidator()
		{
			// Only TaxNumber.IsValid checks DIC here. Required.Always applies only when the object
			// is read from JSON.
			RuleFor(m => m.DIC)
				.Must(TaxNumber.IsValid);

			RuleFor(m => m.ICO)
				.Must(Core.Data.ICO.IsValid)
				.When(m => !string.IsNullOrEmpty(m.ICO));

			RuleFor(m => m.ICDPH)
				.Must(VatNumber.IsValid)
				.When(m => !string.IsNullOrEmpty(m.ICDPH));

			RuleFor(m => m.CorporateBodyFullName)
				.NotEmpty();

			// The nested validator runs only on a non-null value, and NotNull reports the null
			// case.
			RuleFor(m => m.OrganizationUnit)
				.NotNull()
				.SetValidator(IdentityOrganizationUnitDTOValidator.Instance);

			RuleFor(m => m.PhysicalAddress)
				.NotNull()
				.SetValidator(IdentityPhysicalAddressDTOValidator.Instance);
		}
	}

	/// <summary>
	/// The organization unit of an identity: the cash register, its type and the unit's address.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public sealed class IdentityOrganizationUnitDTO
	{
		public IdentityOrganizationUnitDTO()
		{
		}

		public IdentityOrganizationUnitDTO(IdentityOrganizationUnit unit)
		{
			if (unit == null)
				throw new ArgumentNullException(nameof(unit));

			CashRegisterCode = unit.CashRegisterCode;
			CashRegisterType = unit.CashRegisterType;
			HasRegistrationException = unit.HasRegistrationException;
			OrganizationUnitName = unit.OrganizationUnitName;
			// Unlike the identity's address, the unit's own address is optional and may stay null.
			PhysicalAddress = unit.PhysicalAddress != null ? new IdentityPhysicalAddressDTO(unit.PhysicalAddress) : null;
		}

		[JsonProperty(Required = Required.Always)]
		public string CashRegisterCode { get; set; }

		[JsonProperty(Required = Required.Always)]
		public CashRegisterType CashRegisterType { get; set; }

		[JsonProperty]
		public bool HasRegistrationException { get; set; }

		[JsonProperty]
		public string OrganizationUnitName { get; set; }

		[JsonProperty]
		public IdentityPhysicalAddressDTO PhysicalAddress { get; set; }

		/// <summary>
		/// Not validated here. A null name stays null, an empty one is converted, and a missing
		/// address gives null.
		/// </summary>
		public IdentityOrganizationUnit ToIdentityOrganizationUnit() =>
			new IdentityOrganizationUnit(
				CashRegisterCode,
				CashRegisterType,
				HasRegistrationException,
				OrganizationUnitName is null ? null : (IdentityOrganizationUnitName)OrganizationUnitName,
				PhysicalAddress?.ToIdentityPhysicalAddress());
	}

	/// <summary>
	/// The postal code of an identity's delivery address.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public sealed class IdentityDeliveryAddressDTO
	{
		public IdentityDeliveryAddressDTO()
		{
		}

		public IdentityDeliveryAddressDTO(IdentityDeliveryAddress address)
		{
			if (address == null)
				throw new ArgumentNullException(nameof(address));

			PostalCode = address.PostalCode;
		}

		[JsonProperty(Required = Required.Always)]
		public string PostalCode { get; set; }

		/// <summary>
		/// PostalCode is passed on as given, without validation.
		/// </summary>
		public IdentityDeliveryAddress ToIdentityDeliveryAddress() => new IdentityDeliveryAddress(PostalCode);
	}
}
