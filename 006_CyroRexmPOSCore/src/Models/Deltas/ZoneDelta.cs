/*
 * Compares a zone with its original; ItemsDelta builds a fresh ZoneItemsDelta on each read, using
 * empty ZoneItems for a missing side, and passes current items first and originals second.
 */
namespace CyroRex.mPOS.Core.Models.Deltas
{
    public class ZoneDelta : Delta<Zone>
    {
        public ZoneDelta(Zone zone, Zone originalZone)
            : base(zone, originalZone)
        {
        }

        public ZoneItemsDelta ItemsDelta
        {
            get
            {
                var items = this.Instance is not null ? this.Instance.Items : new ZoneItems();
                var originalItems = this.OriginalInstance is not null ? this.OriginalInstance.Items : new ZoneItems();
                return new ZoneItemsDelta(items, originalItems);
            }
        }
    }
}
