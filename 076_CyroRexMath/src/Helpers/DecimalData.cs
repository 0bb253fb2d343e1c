/*
 * Splits a decimal into the three 32-bit words of its 96-bit integer, its sign and its scale, and
 * ToDecimal rebuilds the value from them.
 */
using System;

namespace CyroRex.Math.Helpers {
    /// <summary>
    /// Parts of a decimal number: 96-bit integer, sign and scale.
    /// </summary>
    internal sealed class DecimalData {
        public static DecimalData Create(decimal value) {
            var valueParts = decimal.GetBits(value);
            // The sign is bit 31 of the fourth GetBits element, which holds the flags.
            bool isNegative = (valueParts[3] & 0x80000000) != 0;
            // The scale sits in bits 16 to 23 of the flags word; for example, 1.50m gives LO 150
            // and scale 2.
            byte scale = (byte)((valueParts[3] >> 16) & 0x7F);
            return new DecimalData {
                LO = valueParts[0],
                MID = valueParts[1],
                HI = valueParts[2],
                IsNegative = isNegative,
                Scale = scale
            };
        }

        public Int32 LO { get; private set; }
        public Int32 MID { get; private set; }
        public Int32 HI { get; private set; }
        public Boolean IsNegative { get; private set; }
        public Byte Scale { get; private set; }

        public decimal ToDecimal() {
            return new decimal(LO, MID, HI, IsNegative, Scale);
        }
    }
}
