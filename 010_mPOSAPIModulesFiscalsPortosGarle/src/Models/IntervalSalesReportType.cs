/*
 * Chooses between the Summary and Detailed forms of an interval report.
 */
namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Models
{
    internal enum IntervalSalesReportType
    {
        Summary,
        Detailed
    }
}
