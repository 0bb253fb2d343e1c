/*
 * Validates a zone: Name must be non-empty, each item must pass ZoneItemValidator, and no two
 * items may share a Name.
 */
using FluentValidation;
using CyroRex.Common.Extensions;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Resources;
using System.Linq;

namespace CyroRex.mPOS.Core.Validators
{
    public sealed class ZoneValidator : BaseFluentValidator<Zone>
    {
        public ZoneValidator()
        {
            this.RuleFor(m => m.Name)
                .NotEmpty()
                .WithMessage(ValidationMessages.NotEmpty);

            this.RuleForEach(m => m.Items)
                .SetValidator(new ZoneItemValidator())
                .When(m => m.Items != null && m.Items.Count > 0);

            // Groups items by Name and fails if any group has more than one member. For example,
            // names A, B, A give group A a count of 2. Null names fall into one group too.
            this.RuleFor(m => m.Items)
                .Must(tables => tables.GroupBy(t => t.Name).All(group => group.Count() == 1))
                .WithMessage(ValidationMessages.ZoneContainsTableWithDuplicitNames)
                .When(m => m.Items != null && m.Items.Count > 0);
        }
    }
}
