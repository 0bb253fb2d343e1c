/*
 * Compares a zone with its original and exposes an item-level comparison in which a missing zone
 * contributes an empty item collection, rebuilt on every read.
 */
namespace CyroRex.Portos.Core.Models.Deltas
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
                ZoneItems newValue = Instance != null ? Instance.Items : new ZoneItems();
                ZoneItems oldValue = OriginalInstance != null ? OriginalInstance.Items : new ZoneItems();

                return new ZoneItemsDelta(newValue, oldValue);
            }
        }
    }
}
