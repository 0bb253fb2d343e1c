using FluentValidation;
using WellaLio.Validation;

namespace WellaLio.API.DTOs;

public sealed class IdentityDeliveryAddressDTOValidator : FluentValidator<IdentityDeliveryAddressDTO>
{
	internal static IdentityDeliveryAddressDTOValidator Instance { get; } = new IdentityDeliveryAddressDTOValidator();

	public IdentityDeliveryAddressDTOValidator()
	{
		// The postal code is required and, like the other address fields, 1 to 255 characters.
		RuleFor(m => m.PostalCode)
			.Cascade(CascadeMode.Stop)
			.NotNull()
			.Length(1, 255);
	}
}
