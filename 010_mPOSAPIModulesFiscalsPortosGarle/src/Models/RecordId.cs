/*
 * Identifies a ticket or cash transfer by the number of its daily sales report and its number
 * within that report. Both must be at least 1.
 */
namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Models
{
    internal sealed class RecordId
    {
        public RecordId(uint dailySalesReportNumber, uint ticketNumber)
        {
            if (dailySalesReportNumber == 0)
            {
                throw new System.ArgumentOutOfRangeException("dailySalesReportNumber");
            }

            if (ticketNumber == 0)
            {
                throw new System.ArgumentOutOfRangeException("ticketNumber");
            }

            DailySalesReportNumber = dailySalesReportNumber;
            Number = ticketNumber;
        }

        public uint DailySalesReportNumber { get; }
        public uint Number { get; }
    }
}
