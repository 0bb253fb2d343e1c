/*
 * Warranty period units, with their numeric values as text export codes and -1 meaning
 * Unspecified.
 */
using CyroRex.KrosOmegaClient.Attributes;

namespace CyroRex.KrosOmegaClient.Models
{
    public enum WarrantyPeriod
    {
        [ExportValue("-1")]
        Unspecified = -1,

        [ExportValue("0")]
        Day = 0,

        [ExportValue("1")]
        Week = 1,

        [ExportValue("2")]
        Month = 2,

        [ExportValue("3")]
        Year = 3
    }
}
