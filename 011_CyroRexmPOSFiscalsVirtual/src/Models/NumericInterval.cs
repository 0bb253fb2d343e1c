/*
 * Range of uint report numbers; DeepClone returns a separate instance with the same bounds.
 */
namespace CyroRex.mPOS.Fiscals.Virtual.Models
{
	internal class NumericInterval : Interval<uint>
	{
		public NumericInterval(uint numberFrom, uint numberTo)
			: base(numberFrom, numberTo)
		{
		}

		public NumericInterval DeepClone()
		{
			return new NumericInterval(From, To);
		}
	}
}
