/*
 * Low-level helpers for the transport layer: splitting bytes into 4-bit values, converting integer
 * byte order relative to the host, copying marshalable structs to and from byte arrays, copying a
 * card's used blocks into a stream in batches, and hashing with SHA-256. BlockIndex is the shared
 * position type: WriteBlocks uses its comparisons, subtraction and addition to walk from an offset
 * to the used-block count. The conversions between BlockIndex and int, uint, long and BlockAddress
 * let it mix with plain counts and card addresses. None of these types holds state between calls.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Threading;
using Messages;
using ReceiptMapping;
using CashRegisterCache;

namespace App.Transport
{
    internal static class NibbleConverter
    {
        public static int[] ToNibbles(ushort value)
        {
            return ToNibbles(BitConverter.GetBytes(value));
        }

        public static int[] ToNibbles(uint value)
        {
            return ToNibbles(BitConverter.GetBytes(value));
        }

        /// <summary>
        /// Each byte becomes two entries, high half first, so the result is twice the input length
        /// and empty input gives an empty array. For the ushort and uint overloads,
        /// BitConverter.GetBytes uses host byte order, so on a little-endian host 0x1234 yields
        /// bytes 34 12 and nibbles 3, 4, 1, 2.
        /// </summary>
        public static int[] ToNibbles(params byte[] bcds)
        {
            var list = new List<int>(bcds.Length * 2);
            foreach (var value in bcds)
            {
                list.Add(value >> 4);
                list.Add(value & 0xF);
            }

            return list.ToArray();
        }
    }

	/// <summary>
	/// Each conversion either returns the value unchanged or swaps its bytes, depending on the
	/// host. Swapping is its own inverse, so ToBigEndian also turns a big-endian value back into
	/// host order. ToNetworkOrder behaves exactly like ToBigEndian, and ToLittleEndianAlt exactly
	/// like ToLittleEndian. Example on a little-endian host: ToBigEndian((ushort)0x0102) returns
	/// 0x0201.
	/// </summary>
	internal static class EndianConverter
	{
		public static short ToBigEndian(short value)
		{
			if (!BitConverter.IsLittleEndian)
			{
				return value;
			}

			return ReverseBytes(value);
		}

		public static short ToLittleEndian(short value)
		{
			if (!BitConverter.IsLittleEndian)
			{
				return ReverseBytes(value);
			}

			return value;
		}

		public static short ToNetworkOrder(short value)
		{
			if (!BitConverter.IsLittleEndian)
			{
				return value;
			}

			return ReverseBytes(value);
		}

		public static short ToLittleEndianAlt(short value)
		{
			if (!BitConverter.IsLittleEndian)
			{
				return ReverseBytes(value);
			}

			return value;
		}

		public static ushort ToBigEndian(ushort value)
		{
			if (!BitConverter.IsLittleEndian)
			{
				return value;
			}

			return ReverseBytes(value);
		}

		public static ushort ToLittleEndian(ushort value)
		{
			if (!BitConverter.IsLittleEndian)
			{
				return ReverseBytes(value);
			}

			return value;
		}

		public static ushort ToNetworkOrder(ushort value)
		{
			if (!BitConverter.IsLittleEndian)
			{
				return value;
			}

			return ReverseBytes(value);
		}

		public static ushort ToLittleEndianAlt(ushort value)
		{
			if (!BitConverter.IsLittleEndian)
			{
				return ReverseBytes(value);
			}

			return value;
		}

		public static int ToBigEndian(int value)
		{
			if (!BitConverter.IsLittleEndian)
			{
				return value;
			}

			return ReverseBytes(value);
		}

		public static int ToLittleEndian(int value)
		{
			if (!BitConverter.IsLittleEndian)
			{
				return ReverseBytes(value);
			}

			return value;
		}

		public static int ToNetworkOrder(int value)
		{
			if (!BitConverter.IsLittleEndian)
			{
				return value;
			}

			return ReverseBytes(value);
		}

		public static int ToLittleEndianAlt(int value)
		{
			if (!BitConverter.IsLittleEndian)
			{
				return ReverseBytes(value);
			}

			return value;
		}

		public static uint ToBigEndian(uint value)
		{
			if (!BitConverter.IsLittleEndian)
			{
				return value;
			}

			return ReverseBytes(value);
		}

		public static uint ToLittleEndian(uint value)
		{
			if (!BitConverter.IsLittleEndian)
			{
				return ReverseBytes(value);
			}

			return value;
		}

		public static uint ToNetworkOrder(uint value)
		{
			if (!BitConverter.IsLittleEndian)
			{
				return value;
			}

			return ReverseBytes(value);
		}

		public static uint ToLittleEndianAlt(uint value)
		{
			if (!BitConverter.IsLittleEndian)
			{
				return ReverseBytes(value);
			}

			return value;
		}

		public static long ToBigEndian(long value)
		{
			if (!BitConverter.IsLittleEndian)
			{
				return value;
			}

			return ReverseBytes(value);
		}

		public static long ToLittleEndian(long value)
		{
			if (!BitConverter.IsLittleEndian)
			{
				return ReverseBytes(value);
			}

			return value;
		}

		public static long ToNetworkOrder(long value)
		{
			if (!BitConverter.IsLittleEndian)
			{
				return value;
			}

			return ReverseBytes(value);
		}

		public static long ToLittleEndianAlt(long value)
		{
			if (!BitConverter.IsLittleEndian)
			{
				return ReverseBytes(value);
			}

			return value;
		}

		public static ulong ToBigEndian(ulong value)
		{
			if (!BitConverter.IsLittleEndian)
			{
				return value;
			}

			return ReverseBytes(value);
		}

		public static ulong ToLittleEndian(ulong value)
		{
			if (!BitConverter.IsLittleEndian)
			{
				return ReverseBytes(value);
			}

			return value;
		}

		public static ulong ToNetworkOrder(ulong value)
		{
			if (!BitConverter.IsLittleEndian)
			{
				return value;
			}

			return ReverseBytes(value);
		}

		public static ulong ToLittleEndianAlt(ulong value)
		{
			if (!BitConverter.IsLittleEndian)
			{
				return ReverseBytes(value);
			}

			return value;
		}

		/// <summary>
		/// The byte swap goes through a temporary array: host-order bytes are reversed and read
		/// back as the same type, so the sign bit of short, int and long moves with its byte.
		/// </summary>
		private static short ReverseBytes(short value)
		{
			var bytes = BitConverter.GetBytes(value);
			Array.Reverse(bytes);
			return BitConverter.ToInt16(bytes, 0);
		}

		private static ushort ReverseBytes(ushort value)
		{
			var bytes = BitConverter.GetBytes(value);
			Array.Reverse(bytes);
			return BitConverter.ToUInt16(bytes, 0);
		}

		private static int ReverseBytes(int value)
		{
			var bytes = BitConverter.GetBytes(value);
			Array.Reverse(bytes);
			return BitConverter.ToInt32(bytes, 0);
		}

		private static uint ReverseBytes(uint value)
		{
			var bytes = BitConverter.GetBytes(value);
			Array.Reverse(bytes);
			return BitConverter.ToUInt32(bytes, 0);
		}

		private static long ReverseBytes(long value)
		{
			var bytes = BitConverter.GetBytes(value);
			Array.Reverse(bytes);
			return BitConverter.ToInt64(bytes, 0);
		}

		private static ulong ReverseBytes(ulong value)
		{
			var bytes = BitConverter.GetBytes(value);
			Array.Reverse(bytes);
			return BitConverter.ToUInt64(bytes, 0);
		}
	}

	internal static class StructBytes
	{
		/// <summary>
		/// The array is pinned so the garbage collector cannot move it while the marshaler reads
		/// the struct from its first byte. The handle is freed once the copy exists. A null result
		/// from PtrToStructure is turned into an InvalidOperationException.
		/// </summary>
		public static T FromBytes<T>(byte[] data) where T : struct
		{
			var gCHandle = GCHandle.Alloc(data, GCHandleType.Pinned);
			var result = (T)(Marshal.PtrToStructure(gCHandle.AddrOfPinnedObject(), typeof(T)) ?? throw new InvalidOperationException(Strings.ai()));
			gCHandle.Free();
			return result;
		}

		public static byte[] ToBytes<T>(T value) where T : struct
		{
			// Marshal.SizeOf gives the unmanaged layout size, which may differ from the managed
			// size. The struct is marshaled into a fresh unmanaged buffer and copied out.
			// fDeleteOld is false because the new buffer holds no earlier structure whose fields
			// would need releasing.
			var num = Marshal.SizeOf(value);
			var array = new byte[num];
			var ptr = Marshal.AllocHGlobal(num);
			Marshal.StructureToPtr(value, ptr, fDeleteOld: false);
			Marshal.Copy(ptr, array, 0, num);
			Marshal.FreeHGlobal(ptr);
			return array;
		}
	}

	internal static class BlockStreamExtensions
    {
        /// <summary>
        /// Writes blocks from offsetBlocks up to the reported used-block count, reading at most
        /// blocksPerRead blocks per call. The notifier must also implement IKeyedCipher for the
        /// cast in the loop to succeed. Example: 300 used blocks, offset 0 and the default 127 read
        /// in batches of 127, 127 and 46, reporting progress as 127/300, 254/300 and 300/300.
        /// </summary>
        public static void WriteBlocks(this IReleaseNotifier outers, Stream stream, IProgress<BlockProgress>? progress = null, BlockIndex offsetBlocks = default(BlockIndex), int blocksPerRead = 127, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (outers == null)
            {
                throw new ArgumentNullException(Strings.aN());
            }

            if (stream == null)
            {
                throw new ArgumentNullException(Strings.an());
            }

            if (!stream.CanWrite)
            {
                throw new ArgumentException(Strings.aO(), Strings.an());
            }

            if (blocksPerRead <= 0)
            {
                throw new ArgumentOutOfRangeException(Strings.ao(), Strings.aP());
            }

            // The used-block count is read once, before the loop, and every later bound is
            // computed from this value.
            var usedBlocksCount = outers.GetStatus().UsedBlocksCount;
            // An offset at or beyond the end writes nothing and reports no progress.
            if (offsetBlocks >= (BlockIndex)usedBlocksCount)
            {
                return;
            }

            var totalBlocks = (int)((BlockIndex)usedBlocksCount - offsetBlocks);
            var writtenBlocks = 0;
            var index = offsetBlocks;
            while (index < (BlockIndex)usedBlocksCount)
            {
                // Cancellation is checked before each batch. Batches already written stay in the
                // stream, and no partial batch is written.
                cancellationToken.ThrowIfCancellationRequested();
                var remaining = (int)((BlockIndex)usedBlocksCount - index);
                // Only the last batch can be shorter than blocksPerRead, so the read never passes
                // the used-block count.
                var count = Math.Min(blocksPerRead, remaining);
                ((IKeyedCipher)outers).ReadBlocks(index, count).WriteTo(stream);
                writtenBlocks += count;
                if (progress != null)
                {
                    progress.Report(new BlockProgress(writtenBlocks, totalBlocks));
                }

                index += count;
            }
        }
    }

    [DebuggerDisplay("{_value}")]
    internal readonly struct BlockIndex : IEquatable<BlockIndex>
    {
        /// <summary>
        /// Stored unsigned, so an index can never be negative. Equality, hashing, ordering and
        /// ToString all use this value alone.
        /// </summary>
        private readonly uint _value;

        /// <summary>
        /// A negative int is rejected here, and the implicit int conversion relies on this check.
        /// </summary>
        public BlockIndex(int value)
        {
            if (value < 0)
            {
                throw new ArgumentOutOfRangeException(Strings.x(), Strings.ap());
            }

            _value = (uint)value;
        }

        public BlockIndex(uint value)
        {
            _value = value;
        }

        public static implicit operator BlockIndex(int value)
        {
            return new BlockIndex(value);
        }

        public static implicit operator BlockIndex(uint value)
        {
            return new BlockIndex(value);
        }

        public static implicit operator uint(BlockIndex index)
        {
            return index._value;
        }

        /// <summary>
        /// A block index and a card's block address count the same blocks from zero.
        /// </summary>
        public static implicit operator BlockIndex(BlockAddress address)
        {
            return new BlockIndex(address.Value);
        }

        public static implicit operator BlockAddress(BlockIndex index)
        {
            return new BlockAddress(index._value);
        }

        public static implicit operator long(BlockIndex index)
        {
            return index._value;
        }

        /// <summary>
        /// Throws rather than wrapping for values above int.MaxValue, because such an index would
        /// otherwise turn negative.
        /// </summary>
        public static implicit operator int(BlockIndex index)
        {
            if (index._value > int.MaxValue)
            {
                throw new OverflowException(Strings.aQ() + index._value + Strings.aq());
            }

            return (int)index._value;
        }

        public static BlockIndex Zero => new BlockIndex(0);

		public bool Equals(BlockIndex other)
		{
			return _value == other._value;
		}

		public override bool Equals(object? o)
        {
            if (o is BlockIndex)
            {
                var other = (BlockIndex)o;
                return Equals(other);
            }

            return false;
        }

        public override int GetHashCode()
        {
            return _value.GetHashCode();
        }

        public override string ToString()
        {
            return _value.ToString(CultureInfo.InvariantCulture);
        }

        public static bool operator ==(BlockIndex left, BlockIndex right)
        {
            return left._value == right._value;
        }

        public static bool operator !=(BlockIndex left, BlockIndex right)
        {
            return left._value != right._value;
        }

        public static bool operator <(BlockIndex left, BlockIndex right)
        {
            return left._value < right._value;
        }

        public static bool operator <=(BlockIndex left, BlockIndex right)
        {
            return left._value <= right._value;
        }

        public static bool operator >(BlockIndex left, BlockIndex right)
        {
            return left._value > right._value;
        }

        public static bool operator >=(BlockIndex left, BlockIndex right)
        {
            return left._value >= right._value;
        }

        /// <summary>
        /// A negative right subtracts: it is rejected when it would go below zero. Otherwise its
        /// uint cast is added, and in the default unchecked context the wrap-around gives the
        /// difference. Example: 5 + (-3) adds 4294967293 and wraps to 2.
        /// </summary>
        public static BlockIndex operator +(BlockIndex left, int right)
        {
            if (right < 0 && (uint)(-right) > left._value)
            {
                throw new ArgumentOutOfRangeException(Strings.aR(), Strings.ar());
            }

            return new BlockIndex(left._value + (uint)right);
        }

        /// <summary>
        /// These additions do no range check, so in an unchecked context a sum past uint.MaxValue
        /// wraps around.
        /// </summary>
        public static BlockIndex operator +(BlockIndex left, uint right)
        {
            return new BlockIndex(left._value + right);
        }

        public static BlockIndex operator +(BlockIndex left, BlockIndex right)
        {
            return new BlockIndex(left._value + right._value);
        }

        public static BlockIndex operator ++(BlockIndex index)
        {
            return new BlockIndex(index._value + 1u);
        }

        /// <summary>
        /// Subtracting one index from another gives a count as a BlockIndex. WriteBlocks converts
        /// it to int for its totals. It throws when right is larger than left.
        /// </summary>
        public static BlockIndex operator -(BlockIndex left, BlockIndex right)
        {
            return left - right._value;
        }

        /// <summary>
        /// A zero or negative right is turned into an addition, so 7 - (-2) gives 9. A positive
        /// right uses the checked uint subtraction.
        /// </summary>
        public static BlockIndex operator -(BlockIndex left, int right)
        {
            if (right <= 0)
            {
                return left + -right;
            }

            return left - (uint)right;
        }

        /// <summary>
        /// Throws rather than wrapping below zero, with both operands in the message. Example: 3 -
        /// 5u throws, and 5 - 3u gives 2.
        /// </summary>
        public static BlockIndex operator -(BlockIndex left, uint right)
        {
            if (right > left._value)
            {
                throw new ArgumentOutOfRangeException(Strings.aR(), Strings.aS() + right + Strings.@as() + left._value + Strings.aT());
            }

            return new BlockIndex(left._value - right);
        }

        /// <summary>
        /// For an unsigned value the guard only catches zero, so decrementing index 0 throws
        /// instead of wrapping to uint.MaxValue.
        /// </summary>
        public static BlockIndex operator --(BlockIndex index)
        {
            if (index._value <= 0)
            {
                throw new InvalidOperationException(Strings.at());
            }

            return new BlockIndex(index._value - 1u);
        }
    }

    internal static class Sha256Hasher
    {
        /// <summary>
        /// SHA256.HashData writes the 32-byte digest into destination and throws if destination is
        /// shorter than that. The byte count it returns is discarded here.
        /// </summary>
        public static void ComputeHash(ReadOnlySpan<byte> data, Span<byte> destination)
        {
            SHA256.HashData(data, destination);
        }
    }
}
