using System;
using System.Collections.Generic;
using FluentValidation;
using Newtonsoft.Json;
using CyroRex.Expose.Net.Licensing.Serialization.Converters;
using CyroRex.ISO3166;
using CyroRex.Settings;

namespace CyroRex.Expose.Net.Licensing.Organizations;

public class CreateUpdateOrganizationDto
{
	public string Name { get; init; } = string.Empty;

	public string Crn { get; init; } = string.Empty;

	[JsonConverter(typeof(CountryJsonConverter), CountryFormat.ThreeLetter)]
	public Country Country { get; init; }

	public string ConcurrencyStamp { get; init; }

	/// <summary>
	/// Gets the VAT identification number.
	/// </summary>
	/// <remarks>
	/// Organization is required to specify a VAT number when <see cref="IsTaxPayer"/> is <c>true</c>,
	/// otherwise it should be <c>null</c>.
	/// </remarks>
	public string VatId { get; init; }

	/// <summary>
	/// Gets the personal identification number.
	/// </summary>
	public string TaxId { get; init; }

	/// <summary>
	/// Gets a value indicating whether an organization is registered with the authorities for the goods and services tax (GST)
	/// payments.
	/// </summary>
	public bool IsTaxPayer { get; init; }

	/// <summary>
	/// Gets the phone number of the organization.
	/// </summary>
	public string Phone { get; init; }

	/// <summary>
	/// Gets the email address of the organization.
	/// </summary>
	public string Email { get; init; }

	/// <summary>
	/// Gets the address information for the organization.
	/// </summary>
	public OrganizationAddressDto Address { get; init; }

	/// <summary>
	/// Determines whether users within the <see cref="Organization"/> can specify custom subdomains for their exposed connections.
	/// </summary>
	public bool CanSpecifyCustomSubdomains { get; init; }

	/// <summary>
	/// Determines whether users within the <see cref="Organization"/> can share TCP ports for their exposed connections.
	/// </summary>
	public bool CanShareTcpPorts { get; init; }

	/// <summary>
	/// Gets an integer specifying the maximum number of concurrent connections allowed for the organization.
	/// </summary>
	public int MaxOpenConnections { get; init; }

	/// <summary>
	/// Gets an integer specifying the maximum number of subdomains for the organization. <c>null</c> represents no restriction.
	/// </summary>
	public int? MaxSubdomains { get; init; }

	public ICollection<CreateUpdateOrganizationSubdomainDto> Subdomains { get; init; }

	public ICollection<Guid> Users { get; init; }

	public CreateUpdateOrganizationExposeUserDto ExposeUser { get; init; }
}

public class CreateUpdateOrganizationDtoValidatorOptions
{
	public CreateUpdateOrganizationExposeUserDtoValidatorOptions ExistingExposeUser { get; init; } = new();
}

public class CreateUpdateOrganizationDtoValidator : AbstractValidator<CreateUpdateOrganizationDto>
{
	public CreateUpdateOrganizationDtoValidator(CreateUpdateOrganizationDtoValidatorOptions options = null)
	{
		// The default Country value counts as unset, so a country must be supplied explicitly.
		RuleFor(m => m.Country)
			.NotEqual(default(Country));

		RuleFor(m => m.Name)
			.NotEmpty()
			.MaximumLength(128);

		// Crn must be exactly 6, 8 or 12 digits; the length rules agree with the pattern. Because
		// the default is an empty string, an omitted Crn fails the pattern.
		RuleFor(m => m.Crn)
			.Matches(@"^([0-9]{6}|[0-9]{8}|[0-9]{12})$")
			.MinimumLength(6)
			.MaximumLength(12);

		// Two uppercase letters followed by 8 to 10 digits, for example "AB12345678" with 10
		// characters. MinimumLength(10) and MaximumLength(12) match this exactly.
		RuleFor(m => m.VatId)
			.Matches(@"^[A-Z]{2}[0-9]{8,10}$")
			.MinimumLength(10)
			.MaximumLength(12)
			.When(m => m.VatId is not null);

		RuleFor(m => m.TaxId)
			.Matches(@"^[0-9]{10}$")
			.Length(10)
			.When(m => m.TaxId is not null);

		// These two rules together tie VatId to IsTaxPayer. A taxpayer needs a non-empty VatId,
		// and a non-taxpayer must send null; an empty string fails in that case.
		RuleFor(m => m.VatId)
			.NotEmpty()
			.When(m => m.IsTaxPayer);

		RuleFor(m => m.VatId)
			.Null()
			.When(m => m.IsTaxPayer == false);

		RuleFor(m => m.Phone)
			.MaximumLength(15)
			.When(m => m.Phone is not null);

		RuleFor(m => m.Email)
			.EmailAddress()
			.MaximumLength(320)
			.When(m => m.Email is not null);

		RuleFor(m => m.Address)
			.SetValidator(OrganizationAddressDtoValidator.Instance!)
			.When(m => m.Address is not null);

		// Zero is allowed for MaxOpenConnections. For MaxSubdomains, a null value passes the
		// comparison and means no limit.
		RuleFor(m => m.MaxOpenConnections)
			.GreaterThanOrEqualTo(0);

		RuleFor(m => m.MaxSubdomains)
			.GreaterThanOrEqualTo(0);

		// ExposeUser is checked even when it is null, and null options are passed through when the
		// caller gives none.
		RuleFor(m => m.ExposeUser)
			.SetValidator(new CreateUpdateOrganizationExposeUserDtoValidator(options?.ExistingExposeUser));

		// Validators are applied to each element; a null collection adds no errors.
		RuleForEach(m => m.Subdomains)
			.SetValidator(CreateUpdateOrganizationSubdomainDtoValidator.Instance!);

		// Each user id must be a real Guid, not Guid.Empty.
		RuleForEach(m => m.Users)
			.NotEqual(default(Guid));
	}
}
