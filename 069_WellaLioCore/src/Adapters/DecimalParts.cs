/*
 * Splits a decimal into the parts that decimal.GetBits exposes and can rebuild it. FromDecimal is
 * the only way to fill an instance because every setter is private, and the getters feed
 * DecimalDigits and ToDecimal.
 */
namespace Adapters
{
    /// <summary>Represents an internal <see cref="decimal"/> bits.</summary>
    /// <remarks>See: https://stackoverflow.com/a/13477689.</remarks>
    internal sealed class DecimalParts
    {
        private int _low;
        private int _mid;
        private int _high;
        private bool _isNegative;
        private byte _scale;

        public static DecimalParts FromDecimal(decimal value)
        {
            // GetBits returns the low, middle and high 32-bit words of the 96-bit integer, then a
            // flags word holding the sign in bit 31 and the scale in bits 16 to 23.
            int[] bits = decimal.GetBits(value);
            bool negative = (bits[3] & 0x80000000) != 0;
            // For 1.50m the integer is 150 and the flags word is 0x00020000, so shifting right by
            // 16 and masking gives scale 2.
            byte scale = (byte)(bits[3] >> 16 & 0x7f);

            var decimalBits = new DecimalParts();
            decimalBits.SetLow(bits[0]);
            decimalBits.SetMid(bits[1]);
            decimalBits.SetHigh(bits[2]);
            decimalBits.SetIsNegative(negative);
            decimalBits.SetScaleValue(scale);
            return decimalBits;
        }

        public int GetLow()
        {
            return _low;
        }
        private void SetLow(int value)
        {
            _low = value;
        }

        public int GetMid()
        {
            return _mid;
        }
        private void SetMid(int value)
        {
            _mid = value;
        }

        public int GetHigh()
        {
            return _high;
        }
        private void SetHigh(int value)
        {
            _high = value;
        }

        public bool GetIsNegative()
        {
            return _isNegative;
        }
        private void SetIsNegative(bool value)
        {
            _isNegative = value;
        }

        public byte GetScaleValue()
        {
            return _scale;
        }
        private void SetScaleValue(byte value)
        {
            _scale = value;
        }

        public decimal ToDecimal()
        {
            return new decimal(GetLow(), GetMid(), GetHigh(), GetIsNegative(), GetScaleValue());
        }
    }
}
