/*
 * Code39 barcode of the LegacyCODE39 system type; Code39BarcodeBase does all of the checking.
 */
namespace CyroRex.EscPos.Models
{
    public sealed class LegacyCode39Barcode : Code39BarcodeBase
    {
        public LegacyCode39Barcode(byte[] content)
            : base(content, BarcodeSystemType.LegacyCODE39)
        {
        }
    }
}
