/*
 * Carries a license verification result in a serializable shape and converts it to and from
 * LicenseVerificationResultStorage. The storage constructor copies each value and wraps the
 * warranty range and each alert in their DTO types. ToLicenseVerificationResultStorage undoes that
 * wrapping. A null warranty or a null alert list stays null in both directions.
 */
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Diagnostics;

namespace WellaLio.API.DTOs;

public sealed class LicenseVerificationResultStorageDTO
{
	/// <remarks>
	/// DO NOT reference this field directly!
	/// </remarks>
	private bool? isInCustomerWarranty;

	public LicenseVerificationResultStorageDTO()
	{
	}

	public LicenseVerificationResultStorageDTO(LicenseVerificationResultStorage storage)
	{
		Guard.IsNotNull(storage, nameof(storage));

		IsValid = storage.IsValid;
		IsInCustomerWarranty = storage.IsInCustomerWarranty;
		CustomerWarranty = storage.CustomerWarranty != null
			? new DateTimeRangeDTO(storage.CustomerWarranty)
			: null;
		this.Alerts = storage.Alerts?.Select(i => new LicenseVerificationResultAlertDTO(i))
			.ToArray();
	}

	public bool IsValid { get; set; }

	/// <summary>
	/// The attribute only tells nullable analysis that CustomerWarranty is non-null when this
	/// returns true; nothing checks it at runtime.
	/// </summary>
	[MemberNotNullWhen(returnValue: true, nameof(CustomerWarranty))]
	public bool? IsInCustomerWarranty
	{
		[MemberNotNullWhen(returnValue: true, nameof(CustomerWarranty))]
		get => this.isInCustomerWarranty;

		[MemberNotNullWhen(returnValue: true, nameof(CustomerWarranty))]
		set => this.isInCustomerWarranty = value;
	}

	public DateTimeRangeDTO? CustomerWarranty { get; set; }

	/// <summary>
	/// Get-only, so only the storage constructor can set it; the parameterless constructor leaves
	/// it null.
	/// </summary>
	public LicenseVerificationResultAlertDTO[]? Alerts { get; }

	public LicenseVerificationResultStorage ToLicenseVerificationResultStorage()
	{
		DateTimeRange? customerWarranty = CustomerWarranty?.ToDateTimeRange();
		ImmutableList<LicenseVerificationResultAlert>? alerts = Alerts?.Select<LicenseVerificationResultAlertDTO, LicenseVerificationResultAlert>(alert => alert.ToLicenseVerificationResultAlert())
			.ToImmutableList();

		return new LicenseVerificationResultStorage(IsValid, IsInCustomerWarranty, customerWarranty, alerts);
	}
}
