/*
 * VAT rate kinds; Zero and WithoutVAT share export code 0, so the exported text cannot tell them
 * apart.
 */
using CyroRex.KrosOmegaClient.Attributes;

namespace CyroRex.KrosOmegaClient.Models
{
    public enum VATRate
    {
        [ExportValue("0")]
        Zero = 0,

        [ExportValue("N")]
        Lower = 1,

        [ExportValue("V")]
        Higher = 2,

        [ExportValue("0")]
        WithoutVAT = 3
    }
}
