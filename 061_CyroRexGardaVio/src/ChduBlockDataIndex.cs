/*
 * Carries the four-byte data index stored in a block header, as read by ChduBlockInfo.GetDataIndex
 * and sent with a write. The bytes are copied on construction and again on every ToByteArray, so
 * neither side can alter the other's array.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.GardaVio {

    public sealed class ChduBlockDataIndex {

        public const int Length = 4;

        private readonly IReadOnlyList<byte> value;

        public ChduBlockDataIndex(byte[] value) {
            if (value == null) {
                throw new ArgumentNullException(nameof (value));
            }

            // Any length other than exactly four is rejected, including empty.
            if (value.Length != Length) {
                throw new ArgumentException("Invalid data index length.", nameof (value));
            }
            
            this.value = value.ToList().AsReadOnly();
        }

        public static implicit operator ChduBlockDataIndex(byte[] value) {
            return new ChduBlockDataIndex(value);
        }

        public static implicit operator byte[] (ChduBlockDataIndex data) {
            return data?.ToByteArray();
        }

        public byte[] ToByteArray() {
            return this.value.ToArray();
        }

        public override int GetHashCode() {
            return this.value.GetHashCode();
        }

    }

}
