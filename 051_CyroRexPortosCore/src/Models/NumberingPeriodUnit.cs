/*
 * Calendar granularity of a numbering period, running from Day (0) to Year (2).
 */
namespace CyroRex.Portos.Core.Models
{
    public enum NumberingPeriodUnit
    {
        Day,

        Month,

        Year
    }
}
