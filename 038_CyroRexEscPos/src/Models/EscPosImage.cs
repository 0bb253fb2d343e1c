using System;
using System.Collections.Generic;
using CyroRex.EscPos.Extensions;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats.Bmp;
using SixLabors.ImageSharp.PixelFormats;

namespace CyroRex.EscPos.Models
{
    public class EscPosImage
    {
        /// <summary>
        /// The bytes must be BMP data. Other formats are not decoded by the BmpDecoder used here.
        /// </summary>
        public EscPosImage(byte[] bitmap)
            : this(CreateBitmapRgb24Image(bitmap))
        {
        }

        internal EscPosImage(Image<Rgb24> image)
        {
            this.OriginalImage = image ?? throw new ArgumentNullException(nameof(image)) ;
        }
        
        /// <summary>
        /// Gets the original image.
        /// </summary>
        public Image<Rgb24> OriginalImage { get; }

        /// <summary>
        /// Gets a width of the bitmap, in bytes.
        /// </summary>
        public short WidthBytes => (short)(((short)this.OriginalImage.Width + 7) / 8);

        /// <summary>
        /// Gets a height of the bitmap, in bytes.
        /// </summary>
        public short HeightBytes => (short)(((short)this.OriginalImage.Height + 7) / 8);


        /// <summary>
        /// Converts the image into a raster format bit image (mode: 0).
        /// </summary>
        /// <returns>An image in a raster format bit image.</returns>
        public IEnumerable<byte> ToRasterFormatBytes(byte minWhiteLevel = 128)
        {
            var image = this.OriginalImage;
            int width = image.Width;
            int height = image.Height;
            // Each row is padded to whole bytes. For example, a width of 10 gives 2 bytes per row.
            byte[] bytes = new byte[this.WidthBytes * height];
            int x = 0;
            int y = 0;
            int bitIndex = 0;
            int byteIndex = 0;
            byte currentByte = 0;
            while (true)
            {
                // A pixel darker than minWhiteLevel sets a bit, so set bits print as dark dots.
                int bit = this.GetPixelGreyness(x, y) < minWhiteLevel ? 0 : 1;
                int dark = bit == 1 ? 0 : 1;
                // Bits fill a byte from the most significant bit down, leftmost pixel first.
                currentByte |= (byte)(dark << (7 - bitIndex));
                bitIndex++;

                x++;
                if (x >= width)
                {
                    x = 0;
                    y++;
                    // Forcing bitIndex to 8 at the end of a row flushes the partial byte, so the next row
                    // starts on a byte boundary. The unused low bits stay 0.
                    bitIndex = 8;
                    if (y >= height)
                    {
                        // Stores the last byte before leaving the loop.
                        bytes[byteIndex] = currentByte;
                        break;
                    }
                }
                if (bitIndex >= 8)
                {
                    bytes[byteIndex] = currentByte;
                    currentByte = 0;
                    bitIndex = 0;
                    byteIndex++;
                }
            }

            return bytes;
        }

        public byte GetPixelGreyness(int x, int y)
        {
            // Brightness runs from 0 to 1 and is scaled to 0 to 255.
            return (byte)(this.OriginalImage[x, y].GetBrightness() * 255);
        }

        private static Image<Rgb24> CreateBitmapRgb24Image(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }


            var bmpDecoder = new BmpDecoder();
            return Image.Load<Rgb24>(data,bmpDecoder);
        }
    }
}
