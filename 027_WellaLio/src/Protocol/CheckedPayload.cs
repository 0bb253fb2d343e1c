using System;
using System.Linq;
using CommunityToolkit.Diagnostics;

namespace Protocol
{
    /// <summary>
    ///   Represents a payload prefixed with a 2-byte little endian length.
    /// </summary>
    internal sealed class CheckedPayload
    {
        /// <summary>
        ///   The data, including the 2-byte length at the beginning.
        /// </summary>
        private readonly byte[] data;

        /// <summary>
        ///   The length of the first bytes at the beginning of the data array defining the length of the data that follows.
        /// </summary>
        internal const int HeaderLength = sizeof(ushort);

        /// <summary>
        ///   The length of the actual data, excluding the length bytes at the beginning.
        /// </summary>
        private readonly int payloadLength;

        /// <summary>
        ///   Indicates if the crc32 is valid; <see langword="null" /> means unknown.
        /// </summary>
        private readonly bool? crcValid;

        /// <summary>
        ///   Constructor.
        /// </summary>
        /// <param name="data">The input byte array. Format: <c>[LENGTH{2} DATA{n}]</c>.</param>
        /// <param name="crcValid">The crc32 validity. May be <see langword="null"/> if unknown.</param>
        public CheckedPayload(byte[] data, bool? crcValid)
        {
            this.data = data ?? throw new ArgumentNullException(nameof(data));
            this.crcValid = crcValid;

            // Determine the length
            this.payloadLength = CheckedPayload.GetPayloadLength(data);

            // Validate length
            if (this.PayloadLength + 2 > data.Length)
            {
                throw new ArgumentException("The input array does not have enough bytes to fit the data length.", nameof(data));
            }
        }

        /// <summary>
        ///   Gets the length of the payload, excluding the length bytes.
        /// </summary>
        public int PayloadLength
        {
            get
            {
                return this.payloadLength;
            }
        }

        /// <summary>
        ///   Returns a value indicating whether the crc32 is valid (<see langword="true"/>), invalid (<see langword="false"/>) or unknown (<see langword="null"/>).
        /// </summary>
        public bool? IsCrcValid => crcValid;

        /// <summary>
        ///   Returns a fragment of the payload.
        /// </summary>
        /// <param name="offset">The offset of the data.</param>
        /// <param name="count">The count of the bytes.</param>
        /// <returns>The data copied.</returns>
        public byte[] GetPayload(int offset = 0, int? count = null)
        {
            // With no count given, the rest of the payload from offset is taken, floored at zero.
            // An explicit count is not checked against PayloadLength, so Array.Copy throws only
            // when the range passes the end of the array itself.
            int valueLength = Math.Max(count ?? this.PayloadLength - offset, 0);
            byte[] result = new byte[valueLength];
            // Offsets are relative to the payload, so the 2 header bytes are skipped here.
            Array.Copy(this.data, CheckedPayload.HeaderLength + offset, result, 0, valueLength);

            return result;
        }

        /// <summary>
        ///   Gets a byte of the payload.
        /// </summary>
        /// <param name="index">index to get</param>
        /// <returns>byte at <paramref name="index"/></returns>
        public byte GetByte(int index)
        {
            // The index is not checked against PayloadLength; only the array bounds limit it.
            return data[CheckedPayload.HeaderLength + index];
        }

        /// <summary>
        ///   Converts the input to a byte-array.
        /// </summary>
        /// <returns>The byte array.</returns>
        public byte[] ToArray()
        {
            // This returns a copy of the whole input, including the length header and any bytes
            // past the payload.
            return this.data.ToArray();
        }

        /// <summary>
        ///   Gets the payload length, assuming the input is prefixed with 2 length bytes in little endian.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns>The payload length.</returns>
        public static int GetPayloadLength(byte[] input)
        {
            if (!CheckedPayload.TryGetPayloadLength(input, out int length))
            {
                throw new InvalidOperationException("The input must at least contain 2 bytes.");
            }

            return length;
        }

        /// <summary>
        ///   Tries to get the length of the data.
        /// </summary>
        /// <param name="input">The input data.</param>
        /// <param name="length">The length of the data.</param>
        /// <returns>Returns a value indicating whether the length was determined.</returns>
        public static bool TryGetPayloadLength(byte[] input, out int length)
        {
            Guard.IsNotNull(input, nameof(input));
            // An input shorter than 2 bytes returns false with length 0, and GetPayloadLength
            // turns that into an exception.
            if (input.Length < sizeof(ushort))
            {
                length = 0;
                return false;
            }

            // The length is read little endian. For example bytes 0x10 0x02 give 16 + 2 * 256 =
            // 528.
            length = input[0] + (input[1] * 0x100);
            return true;
        }
    }
}
