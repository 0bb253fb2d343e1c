/*
 * Immutable set of settings for one printed barcode, read back through its getters by
 * ToEscPosBytes.
 */
using WellaLio.Core.Printing.Models;
using System;

namespace App.Receipts.Printing
{
  internal sealed class BarcodeOptions
  {
    private readonly string content;
    private readonly BarcodeType type;
    private readonly BarcodeHriPosition hriPosition;
    private readonly byte barHeight;
    private readonly BarcodeElementWidth elementWidth;

    /// <summary>
    /// Only data and height are validated: null or empty data throws ArgumentNullException, and a
    /// zero height throws ArgumentOutOfRangeException. Type, HRI position and width are stored
    /// unchecked, so an undefined enum value only fails later in ToEscPosBytes. Height is a byte,
    /// so the accepted range is 1 to 255.
    /// </summary>
    public BarcodeOptions(string data, BarcodeType barcode, BarcodeHriPosition position, byte height, BarcodeElementWidth width)
    {
      if (string.IsNullOrEmpty(data))
      {
        throw new ArgumentNullException(nameof(data));
      }

      if (height == 0)
      {
        throw new ArgumentOutOfRangeException(nameof(height), "Height must be a positive non-zero value.");
      }

      content = data;
      type = barcode;
      hriPosition = position;
      barHeight = height;
      elementWidth = width;
    }

    public string GetData()
    {
      return content;
    }

    public BarcodeType GetBarcodeType()
    {
      return type;
    }

    public BarcodeHriPosition GetHriPosition()
    {
      return hriPosition;
    }

    public byte GetHeight()
    {
      return barHeight;
    }

    public BarcodeElementWidth GetElementWidth()
    {
      return elementWidth;
    }
  }
}
