/*
 * Chooses between summary and detailed output for an interval sales report.
 */
namespace CyroRex.Portos.Core.Models
{
    public enum IntervalSalesReportType
    {
        Summary,
        Detailed
    }
}
