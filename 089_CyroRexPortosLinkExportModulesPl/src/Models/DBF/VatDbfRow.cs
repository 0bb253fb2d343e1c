using CyroRex.DBF.Attributes;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.Portos.Link.ExportModules.Plus.Xls.Models.DBF
{
    /// <summary>
    /// A VAT rate; its position in the file is its category.
    /// </summary>
    internal class VatDbfRow
    {
        [IntegerColumn("SADZBA", 3)]
        public int Rate { get; set; }

        public Vat AsVat(byte category) => new Vat(category, (byte)Rate);

        public static VatDbfRow FromVat(Vat vat) => new VatDbfRow { Rate = vat.Rate };
    }
}
