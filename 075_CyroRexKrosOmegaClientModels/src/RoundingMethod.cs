/*
 * Rounding choices, with export codes 1 to 3 equal to their numeric values.
 */
using CyroRex.KrosOmegaClient.Attributes;

namespace CyroRex.KrosOmegaClient.Models
{
    public enum RoundingMethod
    {
        [ExportValue("1")]
        Regular = 1,

        [ExportValue("2")]
        Down = 2,

        [ExportValue("3")]
        Up = 3
    }
}
