/*
 * Code39 barcode of the non-legacy system type; Code39BarcodeBase does all of the checking.
 */
namespace CyroRex.EscPos.Models
{
    public sealed class Code39Barcode : Code39BarcodeBase
    {
        public Code39Barcode(byte[] content)
            : base(content, BarcodeSystemType.CODE39)
        {
        }
    }
}
