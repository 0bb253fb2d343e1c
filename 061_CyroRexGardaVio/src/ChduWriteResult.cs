/*
 * Parses the eight-byte reply to a write: byte 0 flags read-only storage, bytes 2 and 3 give the
 * number of bytes written, and bytes 4 to 7 give the block address.
 */
using System;

namespace CyroRex.GardaVio {

    public sealed class ChduWriteResult : ChduResult {

        internal ChduWriteResult(ChduMessage message) : base(message) {
            if (message.Length != 8) {
                throw new InvalidOperationException($"Odpoveď na zápis údajov do úložiska má nesprávny formát. Očakávaná dĺžka odpovede (8) sa nezhoduje s prijatou dĺžkou odpovede ({message.Length}).") {
                    Data = {{"message", BitConverter.ToString(message)}}
                };
            }
        }

        public bool IsReadOnly => Message[0] == '&';

        public ChduBlockDataLength DataBytesWritten {
            get {
                ushort raw = BitConverter.ToUInt16(Message, 2);
                return Helpers.EndiannessConverter.FromLittleEndian(raw);
            }
        }

        public ChduAddress Address {
            get {
                uint raw = BitConverter.ToUInt32(Message, 4);
                return Helpers.EndiannessConverter.FromLittleEndian(raw);
            }
        }

        /// <summary>
        /// A read-only reply counts as a failure, so ThrowOnError raises StorageLocked for it even
        /// without an 'E' marker.
        /// </summary>
        public override bool HasError => base.HasError || this.IsReadOnly;

        /// <summary>
        /// Checked first so a read-only reply reports StorageLocked rather than whatever byte 1
        /// holds.
        /// </summary>
        public override ChduErrorCode GetErrorCode() {
            if(this.IsReadOnly)
                return ChduErrorCode.StorageLocked;

            return base.GetErrorCode();
        }

    }

}
