using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.Validators
{
	/// <summary>
	/// Performs validation of <see cref="MeasureQuantity"/>.
	/// </summary>
	public sealed class MeasureQuantityValidator : BaseFluentValidator<MeasureQuantity>
	{
		#region Ctor

		/// <summary>
		/// Initializes a new instance of the <see cref="MeasureQuantityValidator"/> class.
		/// </summary>
		public MeasureQuantityValidator() : base()
		{
		}

		#endregion
	}
}
