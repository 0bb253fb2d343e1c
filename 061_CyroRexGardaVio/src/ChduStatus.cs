/*
 * Parses the eight-byte storage status reply into typed properties. Byte 0 gives the read-only
 * flag, byte 1 printer readiness, bytes 2 and 3 the firmware version, and bytes 4 to 7 the next
 * block to be written, from which FreeBlocks is derived. Any parse failure is rethrown as one
 * InvalidOperationException, with the cause as the inner exception.
 */
using System;
using JetBrains.Annotations;

namespace CyroRex.GardaVio {
    public sealed class ChduStatus : ChduResult {

        internal ChduStatus(ChduMessage message) : base(message) {
            if (message.Length != 8) {
                throw new InvalidOperationException($"Odpoveď na stav úložiska má nesprávny formát. Očakávaná dĺžka odpovede (8) sa nezhoduje s prijatou dĺžkou odpovede ({message.Length}).") {
                    Data = {{"message", BitConverter.ToString(message)}}
                };
            }

            // Because byte 0 must be '&' or '+', an error reply starting with 'E' cannot become a
            // ChduStatus and throws here.
            try {
                this.NextWriteBlockOffset = GetNextWriteBlockOffset(message);
                this.FirmwareVersion = GetFirmwareVersion(message);
                this.IsReadOnly = GetIsReadOnlyFlag(message[0]);
                this.IsPrinterReady = GetIsPrinterReady(message[1]);
            }
            catch(Exception ex) {
                throw new InvalidOperationException("Odpoveď na stav úložiska obsahuje nesprávne údaje.", ex);
            }
        }

        public bool IsReadOnly { get; }
        public bool IsPrinterReady { get; }
        public ChduAddress NextWriteBlockOffset { get; }

        /// <summary>
        /// Never underflows, since the constructor rejects offsets above TotalBlocksCount; an
        /// offset of 1,000 leaves 29,999,000 free blocks.
        /// </summary>
        public uint FreeBlocks => Chdu.TotalBlocksCount - NextWriteBlockOffset;

        public Version FirmwareVersion { get; }

        public string FirmwareVersionString {
            get {
                Version v = this.FirmwareVersion;
                // The minor part is padded to two digits, so version 2.5 prints as v2.05.
                return $"v{v.Major}.{v.Minor.ToInvariantString("D2")}";
            }
        }

        private static ChduAddress GetNextWriteBlockOffset(ChduMessage message) {
            uint raw = BitConverter.ToUInt32(message, 4);
            uint offset = Helpers.EndiannessConverter.FromLittleEndian(raw);
            //maximum recorded in the documentation, larger values can lead to errors
            if (offset > Chdu.TotalBlocksCount)
                throw new InvalidOperationException($"Next write block offset ({offset}) not expected to be greater than storage capacity ({Chdu.TotalBlocksCount}).");

            return offset;
        }

        private static Version GetFirmwareVersion(ChduMessage message) {
            ushort raw = BitConverter.ToUInt16(message, 2);

            // The number encodes major times 100 plus minor, so 215 gives 2.15. Values below 100
            // give major 0 and are rejected.
            var version = new Version(raw / 100, raw % 100);
            if(version.Major == 0)
                throw new InvalidOperationException("Major version expected to be greater than zero.");

            return version;
        }

        private static bool GetIsReadOnlyFlag(byte value) {
            switch((char) value) {
                case '&':
                    return true;
                case '+':
                    return false;
                default:
                    throw new InvalidOperationException($"Symbol '&' or '+' expected, got {(char) value}");
            }
        }
        /// <summary>
        /// Only the characters '0' and '1' are accepted; any other byte throws.
        /// </summary>
        private static bool GetIsPrinterReady(byte value) {
            switch((char) value) {
                case '0':
                    return false;
                case '1':
                    return true;
                default:
                    throw new InvalidOperationException($"Symbol '0' or '1' expected, got {(char) value}");
            }
        }

    }

}
