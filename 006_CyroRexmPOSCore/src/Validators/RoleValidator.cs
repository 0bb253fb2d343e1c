/*
 * Defines the FluentValidation rules for a Role. The name and label must be non-empty. The rights
 * and environment-name collections must each be non-null and hold at least one element. All four
 * rules report the same NotEmpty message, so callers tell the failures apart by property name.
 */
using FluentValidation;
using System.Collections.Generic;
using System.Linq;

using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Resources;

namespace CyroRex.mPOS.Core.Validators
{
    /// <summary>Role validator.</summary>
    public sealed class RoleValidator : BaseFluentValidator<Role>
    {
        /// <summary>Initializes a new instance of the <see cref="RoleValidator"/> class.</summary>
        public RoleValidator()
        {
            RuleFor(m => m.Name)
                .NotEmpty().WithMessage(ValidationMessages.NotEmpty);

            RuleFor(m => m.Label)
                .NotEmpty().WithMessage(ValidationMessages.NotEmpty);

            RuleFor(m => m.Rights)
                .Must(RightsMustNotBeEmpty).WithMessage(ValidationMessages.NotEmpty);

            RuleFor(m => m.EnvNames)
                .Must(EnvNamesMustNotBeEmpty).WithMessage(ValidationMessages.NotEmpty);
        }

        /// <summary>
        /// Returns false for null or zero elements. Count() enumerates the whole sequence to
        /// decide.
        /// </summary>
        private static bool RightsMustNotBeEmpty(IEnumerable<string> rights)
        {
            return rights != null && rights.Count() > 0;
        }

        private static bool EnvNamesMustNotBeEmpty(IEnumerable<string> envNames)
        {
            // Returns false for null or zero elements, in the same way as the rights check.
            return envNames != null && envNames.Count() > 0;
        }
    }
}
