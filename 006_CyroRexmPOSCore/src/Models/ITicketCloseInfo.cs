/*
 * Records when and where a ticket was closed: the close time, ticket and daily report numbers, the
 * fiscal memory serial, and the fiscal and device names.
 */
namespace CyroRex.mPOS.Core.Models
{
    using System;

    public interface ITicketCloseInfo
    {
        DateTime CloseDate { get; }
        uint DailySalesReportNumber { get; }
        uint Number { get; }
        string FiscalMemorySerialNumber { get; }
        string FiscalName { get;  }
        string DeviceName { get;  }
    }
}
