/*
 * Names the two kinds of interval sales report, Summary and Detailed, which are passed along with
 * interval report print requests.
 */
namespace CyroRex.mPOS.Fiscals.Virtual.Models
{
    internal enum IntervalSalesReportType
    {
        Summary,
        Detailed
    }
}
