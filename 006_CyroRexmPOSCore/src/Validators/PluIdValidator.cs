using FluentValidation;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Resources;

namespace CyroRex.mPOS.Core.Validators
{
	/// <summary>
	/// Performs validation of <see cref="PluId"/>.
	/// </summary>
	public sealed class PluIdValidator : BaseFluentValidator<PluId>
	{
		#region Ctor

		/// <summary>
		/// Initializes a new instance of the <see cref="PluIdValidator"/> class.
		/// </summary>
		public PluIdValidator() : base()
		{
			// StockName must be non-null and not blank; NotEmpty also treats whitespace-only text
			// as empty.
			RuleFor(m => m.StockName)
				.NotEmpty()
					.WithMessage(ValidationMessages.NotEmpty);
		}

		#endregion
	}
}
