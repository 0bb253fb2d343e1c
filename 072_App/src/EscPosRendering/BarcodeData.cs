/*
 * Holds an immutable set of barcode settings: content, symbology, human-readable text position,
 * height and element width. They are checked on construction, so every instance has non-empty
 * content and a height of at least one.
 */
using WellaLio.Core.Printing.Models;
using System;
using Properties = WellaLio.Infrastructure.Printing.Properties;

namespace EscPosRendering
{
    internal sealed class BarcodeData
    {
        private readonly string content;
        private readonly BarcodeType barcodeType;
        private readonly BarcodeHriPosition barcodeHriPosition;
        private readonly byte barcodeHeight;
        private readonly BarcodeElementWidth barcodeElementWidth;

        public BarcodeData(string content, BarcodeType barcodeType, BarcodeHriPosition barcodeHriPosition, byte barcodeHeight, BarcodeElementWidth barcodeElementWidth)
        {
            // Both null and empty content are rejected with ArgumentNullException.
            if (string.IsNullOrEmpty(content))
                throw new ArgumentNullException(nameof(content));
            // Height is a byte, so zero is the only out-of-range value; valid heights run from 1
            // to 255.
            if (barcodeHeight == 0)
                throw new ArgumentOutOfRangeException(nameof(barcodeHeight), Properties.Resources.BarcodeHeight_MustBeGreaterThanZero);

            this.content = content;
            this.barcodeType = barcodeType;
            this.barcodeHriPosition = barcodeHriPosition;
            this.barcodeHeight = barcodeHeight;
            this.barcodeElementWidth = barcodeElementWidth;
        }

        public string Content => this.content;

        public BarcodeType Symbology => this.barcodeType;

        public BarcodeHriPosition HriPosition => this.barcodeHriPosition;

        public byte Height => this.barcodeHeight;

        public BarcodeElementWidth ElementWidth => this.barcodeElementWidth;
    }
}
