using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.Validators
{
	/// <summary>
	/// Performs validation of <see cref="PluPriceHistoryItem"/>.
	/// </summary>
	public sealed class PluPriceHistoryItemValidator : BaseFluentValidator<PluPriceHistoryItem>
	{
		#region Ctor

		/// <summary>
		/// Initializes a new instance of the <see cref="PluPriceHistoryItemValidator"/> class.
		/// </summary>
		public PluPriceHistoryItemValidator() : base()
		{
			// NotNullPropertyValidator rejects a missing price, and MoneyPropertyValidator applies
			// its own money rules to a supplied one.
			RuleFor(m => m.RetailPrice)
				.SetValidator(new NotNullPropertyValidator())
					.SetValidator(new MoneyPropertyValidator());
		}


		#endregion
	}
}
