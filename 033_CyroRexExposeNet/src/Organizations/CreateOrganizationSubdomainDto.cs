/*
 * Request to create an organization subdomain, adding an optional name, a custom-name flag and an
 * optional validity range to the shared environment, note and metadata fields, plus its
 * FluentValidation validator. If HasCustomName is true, a Name is required. If it is false, Name
 * may be left out. Any Name that is supplied must be non-empty and match SubdomainName.NameFormat.
 */
using System.Diagnostics.CodeAnalysis;
using FluentValidation;
using CyroRex.Expose.Net.Subdomains;

namespace CyroRex.Expose.Net.Organizations
{
    public sealed class CreateOrganizationSubdomainDto : CreateUpdateOrganizationSubdomainDto
    {
        public string? Name { get; set; }

        /// <summary>
        /// Defaults to true, so a client that never sets the flag must also send a Name or fail the
        /// NotNull rule below.
        /// </summary>
        private bool _hasCustomName = true;

        /// <remarks>Having the default value <c>true</c> will prevent <see cref="Name"/> from being set to random value.</remarks>
        [MemberNotNullWhen(true, nameof(Name))]
        public bool HasCustomName
        {
            [MemberNotNullWhen(true, nameof(Name))]
            get => _hasCustomName;

            [MemberNotNullWhen(true, nameof(Name))]
            set => _hasCustomName = value;
        }

        public DateTimeRangeDto? Validity { get; set; }
    }

    public sealed class CreateOrganizationSubdomainDtoValidator : CreateUpdateOrganizationSubdomainDtoValidator<CreateOrganizationSubdomainDto>
    {
        public CreateOrganizationSubdomainDtoValidator()
        {
            RuleFor(m => m.Name).NotEmpty().When(m => m.Name is not null);
            RuleFor(m => m.Name).Matches(SubdomainName.NameFormat).When(m => m.Name is not null);
            RuleFor(m => m.Name).NotNull().When(m => m.HasCustomName);

            // A null Validity passes, because FluentValidation does not run child validators on a
            // null property.
            RuleFor(m => m.Validity).SetValidator(DateTimeRangeDtoValidator.Instance);
        }

        /// <summary>
        /// Shared instance; the rules are fixed in the constructor, so one instance can serve every
        /// validation call.
        /// </summary>
        public static readonly CreateOrganizationSubdomainDtoValidator Instance = new();
    }
}
