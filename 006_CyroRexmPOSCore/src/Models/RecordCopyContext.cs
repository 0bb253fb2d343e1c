/*
 * Daily sales report copy context extended with a ticket number identifying the record.
 */
namespace CyroRex.mPOS.Core.Models
{
    public sealed class RecordCopyContext : DailySalesReportCopyContext
    {
        public int TicketNumber { get; set; }
    }
}
