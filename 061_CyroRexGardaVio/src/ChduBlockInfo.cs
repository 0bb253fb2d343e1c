/*
 * Reads the header fields of a block reply: the type at byte 1, the payload length at bytes 2 and
 * 3, and the data index at bytes 4 to 7.
 */
using System;

namespace CyroRex.GardaVio {

    public class ChduBlockInfo : ChduResult {

        internal ChduBlockInfo(ChduMessage message) 
            : base(message) { }

        public ChduBlockDataLength DataLength {
            get {
                // The result must fall in 1 to 500, because the implicit conversion to
                // ChduBlockDataLength validates it.
                ushort raw = BitConverter.ToUInt16(base.Message, 2);

                return Helpers.EndiannessConverter.FromLittleEndian(raw);
            }
        }

        public ChduBlockType? Type {
            get {
                // In an error reply, byte 1 holds the error code, so no type is reported.
                if (base.HasError) {
                    return null;
                }

                var value = base.Message[1];

                return (ChduBlockType) value;
            }
        }

        public ChduBlockDataIndex GetDataIndex() {
            var data = new byte[ChduBlockDataIndex.Length];
            Array.Copy(Message, 4, data, 0, ChduBlockDataIndex.Length);

            return data;
        }

    }

}
