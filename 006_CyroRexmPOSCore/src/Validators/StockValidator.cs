using FluentValidation;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Resources;

namespace CyroRex.mPOS.Core.Validators
{
    /// <summary>
    /// Defines a deribative validator of the <see cref="BaseFluentValidator{T}"/> class that's capable of validating <see cref="Stock"/> type entities.
    /// </summary>
    public sealed class StockValidator : BaseFluentValidator<Stock>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StockValidator"/> class.
        /// </summary>
        public StockValidator() => DefaultValidatorOptions
            .WithMessage<Stock, string>(
                RuleFor(m => m.Name).NotEmpty(),
                ValidationMessages.NotEmpty
            );
    }
}
