/*
 * Payload for creating an API key, and its validation rules. Both keys are optional: when null or
 * empty they skip every check, and only when supplied must they pass HexString and a length range.
 * The Name and Note rules tie the two together, and the owning user must be set.
 */
using FluentValidation;
using CyroRex.Expose.Net.Users;
using System;

namespace CyroRex.Expose.Net.ApiKeys
{
    public sealed record CreateApiKeyDto
    {
        public string PublicKey { get; set; }

        public string PrivateKey { get; set; }

        public UserRoles Permissions { get; init; }

        public string Name { get; init; }

        public string Note { get; init; }

        public Guid UserId { get; init; }
    }

    public class CreateApiKeyDtoValidator : AbstractValidator<CreateApiKeyDto>
    {
        public CreateApiKeyDtoValidator()
        {
            // A 10-character public key fails Length(16, 64); an empty string skips the rule
            // entirely.
            RuleFor(m => m.PublicKey)
                .HexString()
                .Length(16, 64)
                .When(m => !string.IsNullOrEmpty(m.PublicKey));

            RuleFor(m => m.PrivateKey)
                .HexString()
                .Length(32, 128)
                .When(m => !string.IsNullOrEmpty(m.PrivateKey));

            // Name is required only when a note is given; with a null Note, Name may be empty.
            RuleFor(m => m.Name)
                .NotEmpty()
                .When(m => m.Note is not null);

            RuleFor(m => m.Name)
                .MaximumLength(32);

            // A null note passes, but an empty string note fails.
            RuleFor(m => m.Note)
                .NotEmpty()
                .When(m => m.Note is not null);

            RuleFor(m => m.Note)
                .MaximumLength(4096);

            // The default Guid fails, so callers must always name the owning user.
            RuleFor(m => m.UserId)
                .NotEqual(Guid.Empty);
        }
    }
}
