namespace CyroRex.mPOS.Core.Models.Deltas
{
    /// <summary>
    /// Only fixes the type argument; everything else comes from the base class.
    /// </summary>
    public class CurrencyDelta : Delta<Currency>
    {
        public CurrencyDelta(Currency instance, Currency originalInstance)
            : base(instance, originalInstance)
        {
        }
    }
}
