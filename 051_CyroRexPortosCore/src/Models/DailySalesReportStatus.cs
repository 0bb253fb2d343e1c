namespace CyroRex.Portos.Core.Models
{
    /// <summary>
    /// Daily sales report status.
    /// </summary>
    public enum DailySalesReportStatus
    {
        /// <summary>
        /// Returned when daily sales report doesn't exists.
        /// </summary>
        Open = 0,

        /// <summary>
        /// Returned when daily sales report is closed by reason other than ReasonTableFull.
        /// </summary>
        ManuallyClosed = 1,

        /// <summary>
        /// Returned when daily sales report has reason to close ReasonTableFull.
        /// </summary>
        Closed = 2
    }
}
