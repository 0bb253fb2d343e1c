/*
 * Checks live options only when they are enabled: the subdomain, both keys and the access token
 * must be non-empty, and the token needs at least sixteen ASCII letters or digits.
 */
using FluentValidation;
using WellaLio.Validation;

namespace WellaLio.API.Expose;

public sealed class ExposeOptionsValidator : FluentValidator<ExposeOptions>
{
    public ExposeOptionsValidator()
    {
        When(c => c.IsEnabled, () =>
        {
            RuleFor(m => m.SubdomainName).NotEmpty();
            RuleFor(m => m.PublicKey).NotEmpty();
            RuleFor(m => m.PrivateKey).NotEmpty();
            RuleFor(m => m.AccessToken).NotEmpty().Matches("^[0-9a-zA-Z]{16,}$");
        });
    }
}
