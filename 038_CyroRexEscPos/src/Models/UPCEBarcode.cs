/*
 * UPC-E barcode, which UPCBarcodeBase checks with the same 11-to-12-digit rule as UPC-A.
 */
namespace CyroRex.EscPos.Models
{
    public sealed class UPCEBarcode : UPCBarcodeBase
    {
        public UPCEBarcode(byte[] content)
            : base(content, BarcodeSystemType.UPCE)
        {
        }
    }
}
