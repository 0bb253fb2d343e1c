using FluentValidation;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.Validators
{
    /// <summary>
    /// Validates a <see cref="CashTransfer"/>.
    /// </summary>
    public sealed class CashTransferValidator : BaseFluentValidator<CashTransfer>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CashTransferValidator" /> class.
        /// </summary>
        public CashTransferValidator() : base()
        {
            // Amount must be non-empty and also non-zero as money.
            RuleFor(m => m.Amount).NotEmpty().SetValidator(new NonZeroMoneyPropertyValidator());
            // Employee is checked as a nested UserInfo after the non-empty check.
            RuleFor(m => m.Employee).NotEmpty().SetValidator(new UserInfoValidator());
        }
    }
}
