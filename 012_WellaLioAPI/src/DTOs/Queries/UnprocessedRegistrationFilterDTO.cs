using FluentValidation;
using WellaLio;
using System;
using System.Collections.Generic;
using System.Linq;

namespace WellaLio.API.DTOs.Queries;

/// <summary>
/// Unprocessed registration filter DTO.
/// </summary>
public sealed class UnprocessedRegistrationFilterDTO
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
	/// Converts to the domain model; run UnprocessedRegistrationFilterDTOValidator first so the ID
	/// and ORPCode casts only see checked strings.
	/// </summary>
	internal UnprocessedRegistrationFilter ToModel()
	{
		// A missing bound stays null, leaving that side of the range open.
		var receiptNumberRange = new ReceiptNumberRange(
				ReceiptNumberFrom is null ? null : (ReceiptNumber)ReceiptNumberFrom.GetValueOrDefault(),
				ReceiptNumberTo is null ? null : (ReceiptNumber)ReceiptNumberTo.GetValueOrDefault());
		// Null dates produce an open range; DateTo not before DateFrom is checked only by the
		// validator.
		var dateRange = new DateTimeOffsetRange(DateFrom, DateTo);

		// No ProcessStatus is set, as this DTO has no status property.
		var filter = new UnprocessedRegistrationFilter()
		{
			Id = Id,
			ExternalId = (ID?)ExternalId,
			Date = dateRange,
			CashRegisterCode = (ORPCode?)CashRegisterCode,
			ReceiptNumber = receiptNumberRange,
			Type = Type
		};

		return filter;
	}
}
