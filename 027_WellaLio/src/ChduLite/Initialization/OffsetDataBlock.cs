namespace ChduLite.Initialization
{
    using System;

    using Messages;
    using Protocol;

    /// <summary>
    ///   A data block prefixed with a 2-byte offset, padded with a trailing zero byte when its encoded length would end on a 64-byte boundary.
    /// </summary>
    internal sealed class OffsetDataBlock : BlockBytes
    {
        /// <summary>
        ///   The version of the block format.
        /// </summary>
        public const int Version = 1;

        /// <summary>
        ///   The maximum count of data bytes.
        /// </summary>
        public const int MaxLength = 503;

        /// <summary>
        ///   The length of the offset prefix.
        /// </summary>
        private const int OffsetLength = sizeof(ushort);

        private readonly ushort offset;

        /// <summary>
        ///   Initializes a new instance of the <see cref="OffsetDataBlock"/> class.
        /// </summary>
        /// <param name="offset">The offset.</param>
        /// <param name="data">The data bytes.</param>
        public OffsetDataBlock(ushort offset, byte[] data)
            : base(data)
        {
            if (data is null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            int length = data.Length;

            if (length < 1)
            {
                throw new ArgumentException(Strings.pu(), nameof(data));
            }

            if (length > MaxLength)
            {
                throw new ArgumentException(Strings.pV(), nameof(data));
            }

            // The offset may equal the data length but never exceed it.
            if (offset > length)
            {
                throw new ArgumentException(Strings.pv(), nameof(offset));
            }
            else
            {
                this.offset = offset;
            }
        }

        /// <summary>
        ///   Gets the offset.
        /// </summary>
        public ushort Offset
        {
            get
            {
                return this.offset;
            }
        }

        /// <summary>
        ///   Determines whether a block of the given data length needs a trailing zero byte.
        /// </summary>
        /// <param name="length">The data length.</param>
        /// <returns><see langword="true"/> if padding is needed.</returns>
        private static bool RequiresPadding(int length)
        {
            // The 2 offset bytes also count toward the boundary, so a data length of 58 gives 2 +
            // 58 + 4 = 64 and needs padding.
            return (OffsetLength + length + 4) % 64 == 0;
        }

        /// <summary>
        ///   Converts the block to bytes.
        /// </summary>
        /// <returns>The block bytes.</returns>
        internal override byte[] ToBytes()
        {
            int length = this.Length;
            bool hasNullTerminator = RequiresPadding(length);
            byte[] result = new byte[OffsetLength + length + (hasNullTerminator ? 1 : 0)];
            // BitConverter uses the machine byte order, so this prefix is little endian only on
            // little-endian hosts; FromBytes reads it back the same way.
            Array.Copy(BitConverter.GetBytes(this.Offset), 0, result, 0, OffsetLength);
            this.CopyTo(result, OffsetLength, length);

            return result;
        }

        /// <summary>
        ///   Creates a new <see cref="OffsetDataBlock"/> from the input bytes, dropping the trailing zero byte if present.
        /// </summary>
        /// <param name="bytes">The input bytes.</param>
        /// <returns>The <see cref="OffsetDataBlock"/>.</returns>
        internal static OffsetDataBlock FromBytes(byte[] bytes)
        {
            if (bytes is null)
            {
                throw new ArgumentNullException(nameof(bytes));
            }

            int inputLength = bytes.Length;

            // At least 2 offset bytes plus 1 data byte are required, because the constructor
            // rejects empty data.
            if (inputLength < 3)
            {
                throw new ArgumentException($"The input array must be at least {3} bytes long.", nameof(bytes));
            }

            ushort offsetValue = BitConverter.ToUInt16(bytes, 0);
            int numWithoutOffset = inputLength - OffsetLength;

            // This is the same rule as in DataBlock, now applied after removing the offset. For 61
            // input bytes ending in zero, 59 minus 1 gives 58, which needs padding, so 58 data
            // bytes are kept.
            if (RequiresPadding(numWithoutOffset - 1) && bytes[inputLength - 1] == 0)
            {
                numWithoutOffset--;
            }

            byte[] dataBytesWithoutOffset = new byte[numWithoutOffset];
            Array.Copy(bytes, OffsetLength, dataBytesWithoutOffset, 0, numWithoutOffset);
            return new OffsetDataBlock(offsetValue, dataBytesWithoutOffset);
        }
    }
}
