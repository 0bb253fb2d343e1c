/*
 * Holds a block payload of 1 to 500 bytes as an immutable copy, and computes how many blocks a
 * longer payload needs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.GardaVio {

    public class ChduBlockData {

        public const int MinLength = 1;
        public const int MaxLength = 500;

        private readonly IReadOnlyList<byte> value;

        public ChduBlockData(byte[] value) {
            if(value == null)
                throw new ArgumentNullException(nameof (value));

            if(value.Length > MaxLength)
                throw new ArgumentException("Data length exceeded.", nameof (value));

            if(value.Length < MinLength)
                throw new ArgumentException("Data length is below minimum.", nameof (value));

            // Copying the input means later changes to the caller's array don't alter the payload.
            this.value = value.ToList().AsReadOnly();
            // This cast cannot fail: the checks above already keep the length within
            // ChduBlockDataLength's 1 to 500 range.
            this.Length = (ChduBlockDataLength) (ushort) value.Length;
        }

        public ChduBlockDataLength Length { get; }

        public static implicit operator ChduBlockData(byte[] value) {
            return new ChduBlockData(value);
        }

        public static implicit operator byte[] (ChduBlockData data) {
            return data?.ToByteArray();
        }

        public byte[] ToByteArray() {
            return this.value.ToArray();
        }

        public override int GetHashCode() {
            return this.value.GetHashCode();
        }

        /// <summary>
        /// Divides by 500, the per-block maximum, and rounds up. For example, 1001 bytes gives
        /// 2.002 and so 3 blocks, and 0 gives 0. Negative lengths, or more than 32,767,500 bytes,
        /// overflow ushort and are rethrown as ArgumentException.
        /// </summary>
        public static ushort GetBlocksCount(int dataLength) {
            try {
                return Convert.ToUInt16(Math.Ceiling(dataLength / 500d));
            }
            catch(OverflowException ex) {
                throw new ArgumentException("Maximum payload length exceeded.", nameof (dataLength), ex);
            }
        }

    }

}
