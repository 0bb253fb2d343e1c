/*
 * Represents a block read from storage: the raw reply bytes inherited from ChduBlockInfo, plus
 * access to the payload that follows the eight-byte header.
 */
using System;

namespace CyroRex.GardaVio {

    public sealed class ChduBlock : ChduBlockInfo {

        internal ChduBlock(ChduMessage message)
            : base(message) { }

        public byte[] GetRawData() {
            return (byte[]) base.Message;
        }

        public static ChduBlock FromRawData(byte[] rawData) {
            if(rawData == null)
                throw new ArgumentNullException(nameof (rawData));

            ChduMessage message = rawData;

            return new ChduBlock(message);
        }

        public ChduBlockData GetData() {
            // In documentation, data starts at index 9 because length is reported as length-1
            ChduBlockDataLength dataLength = this.DataLength;

            var data = new byte[dataLength];
            // The payload starts at byte 8, after the header fields that ChduBlockInfo reads; with
            // DataLength 3, bytes 8, 9 and 10 are copied.
            Array.Copy(Message, 8, data, 0, dataLength);

            return new ChduBlockData(data);
        }

    }
}
