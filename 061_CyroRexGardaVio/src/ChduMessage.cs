/*
 * Keeps a device reply as an immutable byte sequence, with indexed access and conversion to and
 * from byte arrays. The constructor is internal, but the public implicit conversion from byte[]
 * still creates instances, and it returns null for a null array instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyroRex.GardaVio.Helpers;

namespace CyroRex.GardaVio {

    public sealed class ChduMessage {

        private readonly IReadOnlyList<byte> rawMessage;

        internal ChduMessage(byte[] rawMessage) {
            if(rawMessage == null)
                throw new ArgumentNullException(nameof (rawMessage));

            this.rawMessage = rawMessage.ToList().AsReadOnly();
        }

        public int Length => this.rawMessage.Count;

        public byte this[int index] => this.rawMessage[index];

        public static implicit operator ChduMessage(byte[] value) {
            if(value == null) return null;

            return new ChduMessage(value);
        }

        public static implicit operator byte[] (ChduMessage chduMessage) {
          return chduMessage?.ToByteArray();
        }

        public byte[] ToByteArray() {
            return this.rawMessage.ToArray();
        }

    }

}
