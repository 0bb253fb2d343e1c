/*
 * Pairs a zone item with its original; all comparison logic comes from Delta<ZoneItem>.
 */
namespace CyroRex.mPOS.Core.Models.Deltas
{
    public class ZoneItemDelta : Delta<ZoneItem>
    {
        public ZoneItemDelta(ZoneItem item, ZoneItem originalItem)
            : base(item, originalItem)
        {
        }
    }
}
