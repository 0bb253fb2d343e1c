namespace CyroRex.mPOS.Core.Models.Deltas
{
    public class PluDelta : Delta<Plu>
    {
        public PluDelta(Plu plu, Plu originalPlu)
            : base(plu, originalPlu)
        {
        }

        /// <summary>
        /// An update that changes the stock quantity of the item.
        /// </summary>
        public bool IsStockQuantityUpdated => this.IsUpdated && !Equals(this.Instance.StockQuantity, this.OriginalInstance.StockQuantity);
    }
}
