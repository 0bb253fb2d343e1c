using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.Validators
{
	/// <summary>
	/// Performs validation of <see cref="PluReceiptItem"/>.
	/// </summary>
	public sealed class PluReceiptItemValidator : BaseFluentValidator<PluReceiptItem>
	{
		#region Ctor

		/// <summary>
		/// Initializes a new instance of the <see cref="PluReceiptItemValidator"/> class.
		/// </summary>
		public PluReceiptItemValidator() : base()
		{
			// PluId is validated with the full PluIdValidator, so an empty StockName makes the
			// receipt item invalid.
			RuleFor(m => m.PluId)
				.SetValidator(new PluIdValidator());

			// The quantity must not be zero; its sign is left to NonZeroQuantityPropertyValidator.
			RuleFor(m => m.Quantity)
				.SetValidator(new NonZeroQuantityPropertyValidator());
		}

		#endregion
	}
}
