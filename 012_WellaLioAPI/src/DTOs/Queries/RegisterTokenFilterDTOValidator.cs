using FluentValidation;
using WellaLio;
using System;
using WellaLio.Validation;

namespace WellaLio.API.DTOs.Queries;

/// <summary>
/// Register token filter DTO validator.
/// </summary>
public sealed class RegisterTokenFilterDTOValidator : FluentValidator<RegisterTokenFilterDTO>
{
	/// <summary>
	/// Initialize a new instance of <see cref="RegisterTokenFilterDTOValidator"/> class.
	/// </summary>
	public RegisterTokenFilterDTOValidator()
	{
		// ID is wrong
		RuleFor(m => m.ExternalId)
			.Must(ID.IsValid)
			.When(m => m.ExternalId is not null);

		// Invalid ORP code
		RuleFor(m => m.CashRegisterCode)
			.NotNull()
			.Matches(@"^[0-9]{16,17}$");

		// ReceiptNumbers
		RuleFor(m => m.ReceiptNumberFrom)
			.InclusiveBetween(1, uint.MaxValue);
		// Receipt number 0 is rejected, so any supplied bound is at least 1; a null value skips
		// this rule.
		RuleFor(m => m.ReceiptNumberTo)
			.InclusiveBetween(1, uint.MaxValue);
		// Checked only when both bounds are given, so an open-ended range such as From 5 with no
		// To passes.
		RuleFor(m => m.ReceiptNumberTo)
			.GreaterThanOrEqualTo(m => m.ReceiptNumberFrom)
			.When(m => m.ReceiptNumberFrom.HasValue && m.ReceiptNumberTo.HasValue);

		// Dates
		RuleFor(m => m.DateTo)
			.GreaterThanOrEqualTo(m => m.DateFrom)
			.When(m => m.DateFrom.HasValue && m.DateTo.HasValue);

		// Invalid filter parameters
		RuleFor(m => m.ReceiptNumberFrom)
			.Null()
			.When(m => m.Type.HasValue && m.Type != RegistrationType.Unknown);
		// Receipt number bounds are allowed only when Type is absent or Unknown; any other type
		// with either bound fails validation.
		RuleFor(m => m.ReceiptNumberTo)
			.Null()
			.When(m => m.Type.HasValue && m.Type != RegistrationType.Unknown);
	}
}
