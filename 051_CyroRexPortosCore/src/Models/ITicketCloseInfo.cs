namespace CyroRex.Portos.Core.Models
{
    /// <summary>
    /// GarleLia is the only settable member and may be null.
    /// </summary>
    public interface ITicketCloseInfo
    {
        TicketCloseInfoGarleLia? GarleLia { get; set; }

        /// <summary>
        /// Numbers are unsigned, so they are never negative.
        /// </summary>
        uint DailySalesReportNumber { get; }
        uint Number { get; }

        string FiscalMemorySerialNumber { get; }
        string FiscalName { get; }

        string DeviceName { get; }
    }
}
