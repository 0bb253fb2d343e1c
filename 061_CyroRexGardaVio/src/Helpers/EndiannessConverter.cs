using System;
using System.Buffers.Binary;

namespace CyroRex.GardaVio.Helpers {

    /// <summary>
    /// Converts between host order and the little-endian order of the storage unit's messages. On
    /// a little-endian host every conversion returns the value unchanged.
    /// </summary>
    internal static class EndiannessConverter {

        public static ushort FromLittleEndian(ushort value) {
            return BitConverter.IsLittleEndian ? value : BinaryPrimitives.ReverseEndianness(value);
        }

        public static uint FromLittleEndian(uint value) {
            return BitConverter.IsLittleEndian ? value : BinaryPrimitives.ReverseEndianness(value);
        }

        public static ushort ToLittleEndian(this ushort value) {
            return FromLittleEndian(value);
        }

        public static uint ToLittleEndian(this uint value) {
            return FromLittleEndian(value);
        }

    }

}
