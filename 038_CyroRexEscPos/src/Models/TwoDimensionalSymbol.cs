/*
 * Wraps a two-dimensional symbol function code in a single byte. Because the byte constructor is
 * private, code outside the struct can set Value only by passing a Pdf417Function or a
 * QrCodeFunction.
 */
namespace CyroRex.EscPos.Models
{
    internal struct TwoDimensionalSymbolFunctionId
    {
        public TwoDimensionalSymbolFunctionId(Pdf417Function value)
            : this((byte)value)
        {

        }

        public TwoDimensionalSymbolFunctionId(QrCodeFunction value)
            : this((byte)value)
        {

        }

        private TwoDimensionalSymbolFunctionId(byte value)
        {
            this.Value = value;
        }

        public byte Value { get; }
    }
}
