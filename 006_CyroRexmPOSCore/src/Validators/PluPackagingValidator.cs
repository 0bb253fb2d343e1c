using FluentValidation;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.Validators
{
	/// <summary>
	/// Performs validation of <see cref="PluPackaging"/>.
	/// </summary>
	public sealed class PluPackagingValidator : BaseFluentValidator<PluPackaging>
	{
		#region Ctor

		/// <summary>
		/// Initializes a new instance of the <see cref="PluPackagingValidator"/> class.
		/// </summary>
		public PluPackagingValidator() : base()
		{
			// A missing Volume is allowed; only a supplied quantity must be positive and non-zero.
			RuleFor(m => m.Volume)
				.SetValidator(new PositiveNonZeroMeasureQuantityPropertyValidator())
				.When(m => m.Volume != null);
		}

		#endregion
	}
}
