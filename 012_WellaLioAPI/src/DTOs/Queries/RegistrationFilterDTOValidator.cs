using FluentValidation;
using WellaLio;
using WellaLio.Validation;

namespace WellaLio.API.DTOs.Queries;

/// <summary>
/// Registration filter DTO validator.
/// </summary>
public sealed class RegistrationFilterDTOValidator : FluentValidator<RegistrationFilterDTO>
{
	/// <summary>
	/// Initializes a new instance of <see cref="RegistrationFilterDTOValidator"/> class.
	/// </summary>
	public RegistrationFilterDTOValidator()
	{
		// ID is wrong
		RuleFor(m => m.ExternalId)
			.Must(ID.IsValid)
			.When(m => m.ExternalId is not null);

		// Invalid ORP code
		RuleFor(m => m.CashRegisterCode)
			.Matches(@"^[0-9]{16,17}$");

		// ReceiptNumbers
		RuleFor(m => m.ReceiptNumberFrom)
			.InclusiveBetween(1, uint.MaxValue);
		// Zero is rejected for either bound; null bounds skip the check.
		RuleFor(m => m.ReceiptNumberTo)
			.InclusiveBetween(1, uint.MaxValue);
		// Compared only when both bounds are present, so From 10 and To 10 passes while From 10
		// and To 9 fails.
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
		// Any Type other than Unknown forbids both receipt number bounds.
		RuleFor(m => m.ReceiptNumberTo)
			.Null()
			.When(m => m.Type.HasValue && m.Type != RegistrationType.Unknown);
	}
}
