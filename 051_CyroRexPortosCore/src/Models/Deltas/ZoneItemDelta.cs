/*
 * Pairs a zone item with its original and adds no comparisons of its own.
 */
namespace CyroRex.Portos.Core.Models.Deltas
{
    public class ZoneItemDelta : Delta<ZoneItem>
    {
        public ZoneItemDelta(ZoneItem item, ZoneItem originalItem)
            : base(item, originalItem)
        {
        }
    }
}
