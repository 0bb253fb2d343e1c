/*
 * FluentValidation rules for authenticate requests, plus a property validator that accepts null or
 * names passing SubdomainName.IsValid.
 */
using FluentValidation;
using FluentValidation.Validators;

using CyroRex.Expose.Net.Subdomains;

namespace CyroRex.Expose.Net.Proxy;

public sealed class SubdomainNameValidator<T> : PropertyValidator<T, string?>
{
    private string? _errorMessage;

    /// <inheritdoc cref="IPropertyValidator.IsValid"/>
    public override bool IsValid(ValidationContext<T> context, string? value)
    {
        // Null counts as valid here, so a separate rule must require the value.
        if (value is not null && SubdomainName.IsValid(value) == false)
        {
            return false;
        }

        _errorMessage = null;
        return true;
    }

    /// <inheritdoc cref="PropertyValidator.Name" />
    public override string Name => "SubdomainNameValidator";

    /// <inheritdoc cref="PropertyValidator.GetDefaultMessageTemplate"/>
    protected override string GetDefaultMessageTemplate(string errorCode)
    {
        // Uses the stored message if one is set, otherwise this fixed text.
        return _errorMessage ?? "Subdomain name is not valid.";
    }
}

public sealed class AuthenticateRequestDtoValidator : AbstractValidator<AuthenticateRequestDto>
{
    public AuthenticateRequestDtoValidator()
    {
        RuleFor(m => m.SharedUrl)
            .NotEmpty();

        RuleFor(m => m.Subdomains).NotEmpty();

        // Each item must also be non-empty, not just the list.
        RuleForEach(m => m.Subdomains).NotEmpty();

        // Runs only when a device id is present, so a null device id passes.
        RuleFor(m => m.DeviceId)
            .NotEmpty()
            .When(m => m.DeviceId.HasValue);
    }
}
