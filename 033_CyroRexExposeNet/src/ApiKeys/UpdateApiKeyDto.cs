/*
 * Payload for editing an API key's permissions, name and note, with a concurrency stamp through
 * IHasConcurrencyStamp. Its validator repeats the create rules for name and note, but has no key
 * or user rules, and the stamp is not validated.
 */
using FluentValidation;
using CyroRex.Expose.Net.Users;
using CyroRex.Solari.Domain.Entities;

namespace CyroRex.Expose.Net.ApiKeys
{
    public sealed class UpdateApiKeyDto : IHasConcurrencyStamp
    {
        public string ConcurrencyStamp { get; set; }

        public UserRoles Permissions { get; set; }

        public string Name { get; set; }

        public string Note { get; set; }
    }

    public class UpdateApiKeyDtoValidator : AbstractValidator<UpdateApiKeyDto>
    {
        public UpdateApiKeyDtoValidator()
        {
            // As on create, a non-null note requires a non-empty name.
            RuleFor(m => m.Name)
                .NotEmpty()
                .When(m => m.Note is not null);

            RuleFor(m => m.Name)
                .MaximumLength(32);

            RuleFor(m => m.Note)
                .NotEmpty()
                .When(m => m.Note is not null);

            RuleFor(m => m.Note)
                .MaximumLength(4096);
        }
    }
}
