/*
 * UPC-A barcode; UPCBarcodeBase applies the length and digit checks.
 */
namespace CyroRex.EscPos.Models
{
    public sealed class UPCABarcode : UPCBarcodeBase
    {
        public UPCABarcode(byte[] content)
            : base(content, BarcodeSystemType.UPCA)
        {
        }
    }
}
