/*
 * Checks Shopify options only while the extension is enabled; disabled options pass without any
 * checks.
 */
using FluentValidation;
using WellaLio;
using WellaLio.Validation;

// ReSharper disable once CheckNamespace
namespace Microsoft.Extensions.DependencyInjection;

public sealed class ShopifyOptionsValidator : FluentValidator<ShopifyOptions>
{
	public static ShopifyOptionsValidator Instance { get; } = new();

	public ShopifyOptionsValidator()
	{
		When(
			m => m.IsEnabled,
			() =>
			{
				// A null location ID fails, and so does an empty one or any value with a non-digit
				// character.
				RuleFor(m => m.LocationId)
					.NotNull()
					.Matches("^\\d+$");

				// The header and footer are optional; when set, ReceiptText.IsValid must accept
				// them, or a disallowed-characters message is reported.
				When(m => m.ReceiptHeader is not null, () =>
					RuleFor(m => m.ReceiptHeader)
						.Must(ReceiptText.IsValid)
						.WithMessage("Hodnota obsahuje nepovolené znaky."));

				When(m => m.ReceiptFooter is not null, () =>
					RuleFor(m => m.ReceiptFooter)
						.Must(ReceiptText.IsValid)
						.WithMessage("Hodnota obsahuje nepovolené znaky."));

				RuleFor(m => m.CashRegisterCode)
					.Must(ORPCode.IsValid)
					.WithMessage("Kód pokladnice má nesprávny formát.");
			}
		);
	}
}
