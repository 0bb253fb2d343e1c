using FluentValidation;
using WellaLio;
using WellaLio.Validation;

namespace WellaLio.API.DTOs.Queries;
/// <summary>
/// Unprocessed registration filter DTO validator.
/// </summary>
public sealed class UnprocessedRegistrationFilterDTOValidator : FluentValidator<UnprocessedRegistrationFilterDTO>
{
	/// <summary>
	/// Initializes a new instance of <see cref="UnprocessedRegistrationFilterDTOValidator"/> class.
	/// </summary>
	public UnprocessedRegistrationFilterDTOValidator()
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
		// Zero is not a valid receipt number; a null bound is not checked.
		RuleFor(m => m.ReceiptNumberTo)
			.InclusiveBetween(1, uint.MaxValue);
		// Ordering applies only when both bounds are given, so a single bound is always accepted
		// here.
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
		// Receipt numbers may be filtered only when Type is null or Unknown.
		RuleFor(m => m.ReceiptNumberTo)
			.Null()
			.When(m => m.Type.HasValue && m.Type != RegistrationType.Unknown);
	}
}
