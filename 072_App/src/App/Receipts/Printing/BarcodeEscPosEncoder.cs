/*
 * Turns a BarcodeOptions into the raw ESC/POS bytes for one barcode. The data text is encoded with
 * the caller's encoding, and the symbology, HRI position and element width are mapped onto the
 * ESC/POS library's own types. Four command sequences are then joined into one array. An enum
 * value with no mapping throws InvalidEnumArgumentException before any bytes are built.
 */
using System;
using System.Text;
using WellaLio.Core.Printing.Models;
using CyroRex.EscPos.Models;
using EscPos = CyroRex.EscPos;

namespace App.Receipts.Printing
{
  internal static class BarcodeEscPosEncoder
  {
    /// <summary>
    /// Extension method on BarcodeOptions. The encoding decides how each character of the data
    /// becomes bytes, so the same data can give different bytes under different encodings.
    /// </summary>
    public static byte[] ToEscPosBytes(this BarcodeOptions options, Encoding encoding)
    {
      if (options == null)
      {
        throw new ArgumentNullException(nameof(options));
      }

      Barcode barcode;
      // The data is encoded before the type switch, so the chosen barcode class receives bytes,
      // not text.
      byte[] bytes = encoding.GetBytes(options.GetData());

      // Five symbologies are supported here; any other BarcodeType value throws.
      switch (options.GetBarcodeType())
      {
        case BarcodeType.EAN8:

          barcode = new EAN8Barcode(bytes);

          break;

        case BarcodeType.EAN13:

          barcode = new EAN13Barcode(bytes);

          break;

        case BarcodeType.Code128:

          barcode = new Code128Barcode(bytes);

          break;

        case BarcodeType.Code39:

          barcode = new Code39Barcode(bytes);

          break;

        case BarcodeType.Code93:

          barcode = new Code93Barcode(bytes);

          break;

        default:

          throw new System.ComponentModel.InvalidEnumArgumentException(nameof(options.GetBarcodeType), (int)options.GetBarcodeType(), typeof(BarcodeType));
      }

      EscPos.BarcodeHRIPostion barcodeHRIPostion;

      switch (options.GetHriPosition())
      {
        case BarcodeHriPosition.None:

          barcodeHRIPostion = EscPos.BarcodeHRIPostion.None;

          break;

        case BarcodeHriPosition.Below:

          barcodeHRIPostion = EscPos.BarcodeHRIPostion.Below;

          break;

        case BarcodeHriPosition.Above:

          barcodeHRIPostion = EscPos.BarcodeHRIPostion.Above;

          break;

        case BarcodeHriPosition.Both:

          barcodeHRIPostion = EscPos.BarcodeHRIPostion.Both;

          break;

        default:

          throw new System.ComponentModel.InvalidEnumArgumentException(nameof(options.GetHriPosition), (int)options.GetHriPosition(), typeof(BarcodeHriPosition));
      }

      EscPos.BarcodeElementWidth barcodeElementWidth;

      switch (options.GetElementWidth())
      {
        case BarcodeElementWidth.UltraThin:

          barcodeElementWidth = EscPos.BarcodeElementWidth.UltraThin;

          break;

        case BarcodeElementWidth.Thin:

          barcodeElementWidth = EscPos.BarcodeElementWidth.Thin;

          break;

        case BarcodeElementWidth.Semithin:

          barcodeElementWidth = EscPos.BarcodeElementWidth.Semithin;

          break;

        case BarcodeElementWidth.Normal:

          barcodeElementWidth = EscPos.BarcodeElementWidth.Normal;

          break;

        case BarcodeElementWidth.Semithick:

          barcodeElementWidth = EscPos.BarcodeElementWidth.Semithick;

          break;

        case BarcodeElementWidth.Thick:

          barcodeElementWidth = EscPos.BarcodeElementWidth.Thick;

          break;

        default:

          throw new System.ComponentModel.InvalidEnumArgumentException(nameof(options.GetElementWidth), (int)options.GetElementWidth(), typeof(BarcodeElementWidth));
      }

      System.Collections.Generic.List<byte> result = new System.Collections.Generic.List<byte>();

      // The order matters: HRI position, height and width are setting commands that apply to the
      // barcode printed after them, so they must come before PrintBarcode.
      result.AddRange(EscPos.EscPosPrinter.SetBarcodeHRIPosition(barcodeHRIPostion));
      result.AddRange(EscPos.EscPosPrinter.SetBarcodeHeight(options.GetHeight()));
      result.AddRange(EscPos.EscPosPrinter.SetBarcodeWidth(barcodeElementWidth));
      result.AddRange(EscPos.EscPosPrinter.PrintBarcode(barcode));

      return result.ToArray();
    }
  }
}
