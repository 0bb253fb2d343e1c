/*
 * Turns one barcode description into the ESC/POS byte sequence that prints it. The content is
 * encoded with the caller's encoding. The symbology picks a CyroRex.EscPos barcode type, and the
 * app's HRI position and element width enums are mapped one to one onto the CyroRex.EscPos
 * equivalents. Four printer commands are then joined into a single array. Any value without a
 * mapping throws NotImplementedException before any bytes are built, so a caller never gets a
 * partial sequence.
 */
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
        /// Gives back the setup commands followed by the print command. The result is ready to be
        /// appended as-is to a printer stream.
        /// </summary>
        public static byte[] ToEscPosBytes(this BarcodeData barcodeData, Encoding encoding)
        {
            if (barcodeData == null)
                throw new ArgumentNullException(StringTable.GetString48());

            Barcode barcode;

            // Each symbology class receives the same encoded bytes. Whether the content is valid
            // for EAN8, EAN13 and the others is left to the barcode class.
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
                // Symbologies with no case here, such as values added to BarcodeType later, fail
                // loudly and are never replaced by some other barcode type.
                default:
                    {
                        throw new NotImplementedException(StringTable.GetString65());
                    }
            }

            CyroRex.EscPos.BarcodeHRIPostion hri;

            switch (barcodeData.HriPosition)
            {
                case BarcodeHriPosition.None:
                    hri = CyroRex.EscPos.BarcodeHRIPostion.None;
                    break;

                case BarcodeHriPosition.Below:
                    hri = CyroRex.EscPos.BarcodeHRIPostion.Below;
                    break;

                case BarcodeHriPosition.Above:
                    hri = CyroRex.EscPos.BarcodeHRIPostion.Above;
                    break;

                case BarcodeHriPosition.Both:
                    hri = CyroRex.EscPos.BarcodeHRIPostion.Both;
                    break;

                default:
                    throw new NotImplementedException(StringTable.GetString66());
            }

            CyroRex.EscPos.BarcodeElementWidth width;

            switch (barcodeData.ElementWidth)
            {
                case BarcodeElementWidth.Thin:
                    width = CyroRex.EscPos.BarcodeElementWidth.Thin;
                    break;

                case BarcodeElementWidth.Normal:
                    width = CyroRex.EscPos.BarcodeElementWidth.Normal;
                    break;

                case BarcodeElementWidth.Semithick:
                    width = CyroRex.EscPos.BarcodeElementWidth.Semithick;
                    break;

                case BarcodeElementWidth.UltraThin:
                    width = CyroRex.EscPos.BarcodeElementWidth.UltraThin;
                    break;

                case BarcodeElementWidth.Semithin:
                    width = CyroRex.EscPos.BarcodeElementWidth.Semithin;
                    break;

                case BarcodeElementWidth.Thick:
                    width = CyroRex.EscPos.BarcodeElementWidth.Thick;
                    break;

                default:
                    throw new NotImplementedException(StringTable.GetString67());
            }

            // The order matters. HRI position, height and width are ESC/POS settings that only
            // affect the next barcode printed, so they have to come before the PrintBarcode bytes.
            var result = new List<byte>();
            result.AddRange(CyroRex.EscPos.EscPosPrinter.SetBarcodeHRIPosition(hri));
            result.AddRange(CyroRex.EscPos.EscPosPrinter.SetBarcodeHeight(barcodeData.Height));
            result.AddRange(CyroRex.EscPos.EscPosPrinter.SetBarcodeWidth(width));
            result.AddRange(CyroRex.EscPos.EscPosPrinter.PrintBarcode(barcode));

            return result.ToArray();
        }
    }
}
