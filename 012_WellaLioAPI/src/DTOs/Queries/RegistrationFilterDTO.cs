using FluentValidation;
using WellaLio;
using System;
using System.Collections.Generic;
using System.Linq;
using WellaLio.Validation;

namespace WellaLio.API.DTOs.Queries;

/// <summary>
/// Registration filter DTO.
/// </summary>
public sealed class RegistrationFilterDTO
{
	/// <summary>
	/// Gets or sets the type of registration.
	/// </summary>
	public RegistrationType? Type { get; set; }


	/// <summary>
	/// Gets or sets a unique identifier of registration.
	/// </summary>
	public Guid? Id { get; set; }


	/// <summary>
	/// Gets or sets a external identifier of registration.
	/// </summary>
	public string? ExternalId { get; set; }


	/// <summary>
	/// Gets or sets a ORP code.
	/// </summary>
	public string? CashRegisterCode { get; set; }


	/// <summary>
	/// Gets or sets a receipt number range from.
	/// </summary>
	public uint? ReceiptNumberFrom { get; set; }


	/// <summary>
	/// Gets or sets a receipt number range to.
	/// </summary>
	public uint? ReceiptNumberTo { get; set; }


	/// <summary>
	/// Gets or sets a date range from.
	/// </summary>
	public DateTimeOffset? DateFrom { get; set; }


	/// <summary>
	/// Gets or sets a date range to.
	/// </summary>
	public DateTimeOffset? DateTo { get; set; }


	/// <summary>
	/// Gets or sets the processed status of registration.
	/// </summary>
	public RegistrationRecordProcessStatus? Status { get; set; }


	/// <summary>
	/// Converts the filter to the domain model; callers should validate with
	/// RegistrationFilterDTOValidator first, since the ID and ORPCode casts receive unchecked
	/// strings otherwise.
	/// </summary>
	internal RegistrationFilter ToModel()
	{
		// Each bound stays null when absent, so the range can be open on either side; only a
		// present value is cast to ReceiptNumber.
		var receiptNumberRange = new ReceiptNumberRange(
				ReceiptNumberFrom is null ? null : (ReceiptNumber)ReceiptNumberFrom.GetValueOrDefault(),
				ReceiptNumberTo is null ? null : (ReceiptNumber)ReceiptNumberTo.GetValueOrDefault());
		// Either date may be null, giving an open-ended range; ordering is enforced by the
		// validator, not here.
		var dateRange = new DateTimeOffsetRange(DateFrom, DateTo);

		// Unlike the unprocessed filter, this one also carries ProcessStatus.
		var filter = new RegistrationFilter()
		{
			Id = Id,
			ExternalId = (ID?)ExternalId,
			Date = dateRange,
			CashRegisterCode = (ORPCode?)CashRegisterCode,
			ReceiptNumber = receiptNumberRange,
			ProcessStatus = Status,
			Type = Type
		};

		return filter;
	}
}
