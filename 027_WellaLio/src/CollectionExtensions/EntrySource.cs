using System;
using System.Collections.Generic;
using App.Transport;
using BlockStorage;

namespace CollectionExtensions
{
    /// <summary>
    /// Packet layout: start byte, version, 2-byte big-endian header length, then fields (key byte,
    /// 2-byte big-endian length, value), then the end byte, then the payload. The header length
    /// counts from the start byte through the end byte.
    /// </summary>
    internal sealed class EntrySource
    {
        private const byte StartByte = 2;

        private const byte EndByte = 3;

        private const byte Version = 1;

        private readonly ReceiptRecord header;

        private readonly byte[] payload;

        public EntrySource(ReceiptRecord header, byte[] payload)
        {
            this.header = header ?? throw new System.ArgumentNullException(Messages.Strings.EI());
            this.payload = payload ?? throw new System.ArgumentNullException(Messages.Strings.bK());
        }

        public ReceiptRecord Header => header;
        
        public byte[] Payload => payload;

        internal byte[] ToBytes()
        {
            // Bytes 2 and 3 hold the header length. They are filled in after the end byte is
            // added.
            var list = new List<byte> { StartByte, Version, 0, 0 };

            foreach (var (key, value) in Header.GetReadOnlyValues())
            {
                var num = (ushort)value.Length;
                list.Add((byte)key);
                list.AddRange(BitConverter.GetBytes(EndianConverter.ToBigEndian(num)));
                list.AddRange(value);
            }

            list.Add(EndByte);
            // For example, one field with a 2-byte value gives 4 + (1 + 2 + 2) + 1 = 10. The
            // payload is not counted.
            var bytes = BitConverter.GetBytes(EndianConverter.ToBigEndian((ushort)list.Count));
            list[2] = bytes[0];
            list[3] = bytes[1];
            if (Payload != null)
            {
                list.AddRange(Payload);
            }
            return list.ToArray();
        }

        internal static EntrySource Parse(byte[] data)
        {
            if (data == null)
            {
                throw new System.ArgumentNullException(Messages.Strings.aV());
            }
            var num = ReadHeaderLength(data);
            var length = data.Length;
            if (length < num)
            {
                throw new System.ArgumentException(Messages.Strings.OZ(), Messages.Strings.aV());
            }

            // The header length is at least 5, so this index is never negative.
            var num2 = num - 1;
            if (data[num2] != EndByte)
            {
                throw new System.ArgumentException(Messages.Strings.Oz(), Messages.Strings.aV());
            }

            // A repeated key makes Add throw ArgumentException.
            var dictionary = new Dictionary<ReceiptRecord.StorageKey, byte[]>();
            // Each field takes 3 bytes (key and length) plus its value length.
            for (var i = 4; i < num2; i += EndianConverter.ToNetworkOrder(BitConverter.ToUInt16(data, i + 1)) + 3)
            {
                // The key and its 2 length bytes must lie before the end byte.
                if ((long)i + 3 > num2)
                {
                    throw new System.ArgumentException(Messages.Strings.OZ(), Messages.Strings.aV());
                }
                var item = (ReceiptRecord.StorageKey)data[i];
                var num3 = EndianConverter.ToNetworkOrder(BitConverter.ToUInt16(data, i + 1));
                var sourceIndex = i + 3;
                // A value may not run into or past the end byte.
                if ((long)sourceIndex + num3 > num2)
                {
                    throw new System.ArgumentException(Messages.Strings.OZ(), Messages.Strings.aV());
                }
                var array = new byte[num3];
                Array.Copy(data, sourceIndex, array, 0, num3);
                dictionary.Add(item, array);
            }

            var header = new ReceiptRecord(dictionary);
            // This is zero when nothing follows the header, and the payload is then an empty
            // array.
            var num4 = length - num;
            var array2 = new byte[num4];
            Array.Copy(data, num, array2, 0L, num4);
            return new EntrySource(header, array2);
        }

        /// <summary>
        /// This is true only when bytes follow the header. The end byte is checked only in that
        /// case. Data shorter than the header length returns false.
        /// </summary>
        internal static bool CanParse(byte[] data)
        {
            if (data == null)
            {
                throw new System.ArgumentNullException(Messages.Strings.aV());
            }
            var length = data.Length;
            var num = ReadHeaderLength(data);
            var result = num < length;
            if (result)
            {
                var num2 = num - 1;
                if (data[num2] != EndByte)
                {
                    throw new System.ArgumentException(Messages.Strings.Oz(), Messages.Strings.aV());
                }
            }
            return result;
        }

        private static uint ReadHeaderLength(byte[] packet)
        {
            if (packet == null)
            {
                throw new System.ArgumentNullException(Messages.Strings.aV());
            }

            if (packet.Length < 4 || packet[0] != StartByte)
            {
                throw new System.ArgumentException(Messages.Strings.oA(), Messages.Strings.aV());
            }
            var b = packet[1];
            if (b != Version)
            {
                // A version mismatch throws InvalidOperationException rather than
                // ArgumentException.
                throw new System.InvalidOperationException(
                    $"{Messages.Strings.oa()}{Version}{Messages.Strings.oB()}{b}{Messages.Strings.W()}");
            }
            uint headerLength = EndianConverter.ToNetworkOrder(BitConverter.ToUInt16(packet, 2));
            // 5 is the fixed prefix of 4 bytes plus the end byte.
            if (headerLength < 5)
            {
                throw new System.ArgumentException(Messages.Strings.OZ(), Messages.Strings.aV());
            }
            return headerLength;
        }
    }
}
