using System;
using System.Collections.Generic;
using System.Text;
using App.Resources;
using WellaLio.Core.Printing.Models;
using CyroRex.EscPos.Models;

namespace EscPosRendering
{
    internal static class BarcodeEscPosConverter
    {
        /// <summary>
        /// Builds one ESC/POS byte sequence: HRI position, height and element width, then the print
        /// command.
        /// </summary>
        public static byte[] ToEscPosBytes(this BarcodeData barcodeData, Encoding encoding)
        {
            if (barcodeData == null)
                throw new ArgumentNullException(StringTable.GetString48());

            Barcode barcode;

            // encoding must not be null. The content is encoded before the symbology is checked,
            // so encoding errors come first.
            var bytes = encoding.GetBytes(barcodeData.Content);

            switch (barcodeData.Symbology)
            {
                case BarcodeType.EAN8:
                    {
                        barcode = new EAN8Barcode(bytes);
                        break;
                    }
                case BarcodeType.EAN13:
                    {
                        barcode = new EAN13Barcode(bytes);
                        break;
                    }
                case BarcodeType.Code128:
                    {
                        barcode = new Code128Barcode(bytes);
                        break;
                    }
                case BarcodeType.Code39:
                    {
                        barcode = new Code39Barcode(bytes);
                        break;
                    }
                case BarcodeType.Code93:
                    {
                        barcode = new Code93Barcode(bytes);
                        break;
                    }
                default:
                    {
                        // An unsupported symbology throws before any command bytes are produced.
                        throw new NotImplementedException(StringTable.GetString65());
                    }
            }

            CyroRex.EscPos.BarcodeHRIPostion hri;

            switch (barcodeData.HriPosition)
            {
                case BarcodeHriPosition.NotPrinted:
                    hri = CyroRex.EscPos.BarcodeHRIPostion.NotPrinted;
                    break;

                case BarcodeHriPosition.AfterBarcode:
                    hri = CyroRex.EscPos.BarcodeHRIPostion.AfterBarcode;
                    break;

                case BarcodeHriPosition.BeforeBarcode:
                    hri = CyroRex.EscPos.BarcodeHRIPostion.BeforeBarcode;
                    break;

                case BarcodeHriPosition.BeforeAndAfterBarcode:
                    hri = CyroRex.EscPos.BarcodeHRIPostion.BeforeAndAfterBarcode;
                    break;

                default:
                    throw new NotImplementedException(StringTable.GetString66());
            }

            CyroRex.EscPos.BarcodeElementWidth width;

            switch (barcodeData.ElementWidth)
            {
                case BarcodeElementWidth.Narrow:
                    width = CyroRex.EscPos.BarcodeElementWidth.Narrow;
                    break;

                case BarcodeElementWidth.Default:
                    width = CyroRex.EscPos.BarcodeElementWidth.Default;
                    break;

                case BarcodeElementWidth.Wide:
                    width = CyroRex.EscPos.BarcodeElementWidth.Wide;
                    break;

                case BarcodeElementWidth.VeryNarrow:
                    width = CyroRex.EscPos.BarcodeElementWidth.VeryNarrow;
                    break;

                case BarcodeElementWidth.Medium:
                    width = CyroRex.EscPos.BarcodeElementWidth.Medium;
                    break;

                case BarcodeElementWidth.VeryWide:
                    width = CyroRex.EscPos.BarcodeElementWidth.VeryWide;
                    break;

                default:
                    throw new NotImplementedException(StringTable.GetString67());
            }

            // The order matters. ESC/POS applies HRI, height and width settings to the barcode
            // printed after them, so they must come before PrintBarcode.
            var result = new List<byte>();
            result.AddRange(CyroRex.EscPos.EscPosPrinter.SetBarcodeHRIPosition(hri));
            result.AddRange(CyroRex.EscPos.EscPosPrinter.SetBarcodeHeight(barcodeData.Height));
            result.AddRange(CyroRex.EscPos.EscPosPrinter.SetBarcodeWidth(width));
            result.AddRange(CyroRex.EscPos.EscPosPrinter.PrintBarcode(barcode));

            return result.ToArray();
        }
    }
}
