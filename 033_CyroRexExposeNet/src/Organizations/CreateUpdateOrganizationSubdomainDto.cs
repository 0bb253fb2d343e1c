/*
 * Base for subdomain create and update requests, holding environment, note and metadata, with a
 * generic validator whose note rules every derived validator inherits through this constructor.
 */
using FluentValidation;
using CyroRex.Metadata;

namespace CyroRex.Expose.Net.Organizations
{
    public abstract class CreateUpdateOrganizationSubdomainDto
    {
        public Expose.Net.Environment Environment { get; set; } = default!;

        public string? Note { get; set; }

        public Meta? Meta { get; set; }
    }

    public abstract class CreateUpdateOrganizationSubdomainDtoValidator<T> : AbstractValidator<T>
        where T : CreateUpdateOrganizationSubdomainDto
    {
        protected CreateUpdateOrganizationSubdomainDtoValidator()
        {
            // A null note is allowed, but a note that is present must be non-empty and at most
            // 4096 characters. A note made only of whitespace counts as empty.
            RuleFor(m => m.Note).NotEmpty().When(m => m.Note is not null);
            RuleFor(m => m.Note).MaximumLength(4096).When(m => m.Note is not null);
        }
    }
}
