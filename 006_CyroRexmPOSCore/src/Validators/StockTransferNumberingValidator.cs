/*
 * Registers the rules that a StockTransferNumbering must pass: a known transfer type, a non-empty
 * format and a non-empty list of numbering intervals. Each interval is then checked by
 * StockTransferIntervalNumberingValidator. The When conditions chain the list rules, so a null or
 * empty list reports one failure instead of cascading into per-item errors.
 */
using System;
using FluentValidation;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Resources;

namespace CyroRex.mPOS.Core.Validators
{
    /// <summary>
    /// Defines a deribative validator of the <see cref="BaseFluentValidator{T}"/> class that's capable of validating <see cref="StockTransferNumbering"/> type entities.
    /// </summary>
    public sealed class StockTransferNumberingValidator : BaseFluentValidator<StockTransferNumbering>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StockTransferNumberingValidator"/> class.
        /// </summary>
        public StockTransferNumberingValidator()
        {
            // Rejects the Unknown type, so a numbering always names a concrete transfer category.
            DefaultValidatorOptions.WithMessage<StockTransferNumbering, StockTransferType>(
                RuleFor(m => m.Type).NotEqual(StockTransferType.Unknown),
                ValidationMessages.InvalidStockTransferCategory
            );
            // A null Format fails both this rule and the NotEmpty rule below, because NotEmpty
            // also rejects null, so it reports two messages.
            DefaultValidatorOptions.WithMessage<StockTransferNumbering, string>(
                RuleFor(m => m.Format).NotNull(),
                ValidationMessages.NotNull
            );
            // Catches an empty or whitespace-only Format that passes the NotNull check.
            DefaultValidatorOptions.WithMessage<StockTransferNumbering, string>(
                RuleFor(m => m.Format).NotEmpty(),
                ValidationMessages.NotEmpty
            );
            // Only this rule fires for a null list, because the two rules below are skipped by
            // their When conditions.
            DefaultValidatorOptions.WithMessage<StockTransferNumbering, System.Collections.Generic.List<StockTransferNumberingInterval>>(
                RuleFor(m => m.Numberings).NotNull(),
                ValidationMessages.NotNull
            );
            // Runs only for a non-null list, so an empty list gets the CollectionCannotBeEmpty
            // message on its own.
            DefaultValidatorOptions
                .When<StockTransferNumbering, System.Collections.Generic.List<StockTransferNumberingInterval>>(
                    DefaultValidatorOptions.WithMessage<StockTransferNumbering, System.Collections.Generic.List<StockTransferNumberingInterval>>(
                        RuleFor(m => m.Numberings).Must((System.Collections.Generic.List<StockTransferNumberingInterval> i) => { return i != null && i.Count != 0; }),
                        ValidationMessages.CollectionCannotBeEmpty
                    ),
                    msg => msg.Numberings != null
                );
            // Requires at least one element, so an empty list gets no per-item validation.
            DefaultValidatorOptions
                .When<StockTransferNumbering, StockTransferNumberingInterval>(
                    RuleForEach(m => m.Numberings).SetValidator(new StockTransferIntervalNumberingValidator()),
                    m => m.Numberings != null && m.Numberings.Count > 0
                );
        }
    }
}
