/*
 * Unsigned whole-number range with ordered bounds; DeepClone returns an independent copy.
 */
namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Models
{
    internal class NumericInterval : Interval<uint>
    {
        public NumericInterval(uint numberFrom, uint numberTo) : base(numberFrom, numberTo)
        {

        }

        public NumericInterval DeepClone()
        {
            return new NumericInterval(From, To);
        }
    }
}
