using System;

namespace ChduLite.Initialization
{
    using Messages;
    using Protocol;

    /// <summary>
    ///   A data block that is padded with a trailing zero byte when its encoded length would end on a 64-byte boundary.
    /// </summary>
    internal sealed class DataBlock : BlockBytes
    {
        /// <summary>
        ///   The version of the block format.
        /// </summary>
        public const int Version = 1;

        /// <summary>
        ///   The maximum count of data bytes.
        /// </summary>
        public const int MaxLength = 505;

        /// <summary>
        ///   Initializes a new instance of the <see cref="DataBlock"/> class.
        /// </summary>
        /// <param name="data">The data bytes.</param>
        public DataBlock(byte[] data)
            : base(data)
        {
            if (data is null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            // An empty block is rejected, so FromBytes on an empty array fails here rather than
            // producing a block.
            if (data.Length < 1)
            {
                throw new ArgumentException(Strings.pu(), nameof(data));
            }

            if (data.Length > MaxLength)
            {
                throw new ArgumentException(Strings.pV(), nameof(data));
            }
        }

        /// <summary>
        ///   Determines whether a block of the given data length needs a trailing zero byte.
        /// </summary>
        /// <param name="length">The data length.</param>
        /// <returns><see langword="true"/> if padding is needed.</returns>
        private static bool RequiresPadding(int length)
        {
            // The 4 extra bytes are counted with the data when testing for a 64-byte boundary; for
            // example a length of 60 gives 64, so 60 needs padding, while 59 and 61 do not.
            return (length + 4) % 64 == 0;
        }

        /// <summary>
        ///   Converts the block to bytes.
        /// </summary>
        /// <returns>The block bytes.</returns>
        internal override byte[] ToBytes()
        {
            int length = this.Length;
            bool hasNullTerminator = RequiresPadding(length);
            // The padding byte is left as zero by the array allocation; only the data bytes are
            // written into the result.
            byte[] result = new byte[length + (hasNullTerminator ? 1 : 0)];
            this.CopyTo(result, 0, length);

            return result;
        }

        /// <summary>
        ///   Creates a new <see cref="DataBlock"/> from the input bytes, dropping the trailing zero byte if present.
        /// </summary>
        /// <param name="bytes">The input bytes.</param>
        /// <returns>The <see cref="DataBlock"/>.</returns>
        internal static DataBlock FromBytes(byte[] bytes)
        {
            if (bytes is null)
            {
                throw new ArgumentNullException(nameof(bytes));
            }

            int length = bytes.Length;

            // A trailing zero is dropped only when the length without it would have needed
            // padding, so a real zero at the end of other lengths stays part of the data. An input
            // of 61 bytes ending in zero becomes 60 data bytes.
            if (RequiresPadding(length - 1) && bytes[length - 1] == 0)
            {
                byte[] newInput = new byte[length - 1];
                Array.Copy(bytes, newInput, length - 1);
                return new DataBlock(newInput);
            }

            return new DataBlock(bytes);
        }
    }
}
