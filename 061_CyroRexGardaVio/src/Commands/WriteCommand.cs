/*
 * Writes a data block to storage: the request is an 8-byte 'D' header followed by the payload, and
 * the reply's written count is checked against the payload length.
 */
using System;
using CyroRex.GardaVio.Helpers;

namespace CyroRex.GardaVio.Commands
{
    internal sealed class WriteCommand : Command<ChduWriteResult>
    {
        private readonly ChduWriteMode mode;
        private readonly ChduBlockDataIndex dataIndex;
        private readonly ChduBlockData data;

        public WriteCommand(ChduBlockDataIndex dataIndex, ChduBlockData data, ChduWriteMode mode)
        {
            this.dataIndex = dataIndex ?? throw new ArgumentNullException(nameof(dataIndex));
            this.data = data ?? throw new ArgumentNullException(nameof(data));
            this.mode = mode;
        }

        protected override byte[] ComposeRequestCommand()
        {
            var data = this.data;
            // The length is stored in two bytes, and the message is the 8-byte header plus this
            // value, so 200 data bytes give 208.
            var dataLength = (ushort) data.Length;
            byte[] dataLengthBytes = BitConverter.GetBytes(dataLength.ToLittleEndian());

            int headerLength = 8;
            var commandMessage = new byte[headerLength + dataLength];
            commandMessage[0] = (byte) 'D';
            commandMessage[1] = (byte) mode;
            // Bytes 2 and 3 hold the length after ToLittleEndian, and bytes 4 to 7 take four bytes
            // of the data index.
            Array.Copy(dataLengthBytes, 0, commandMessage, 2, 2);
            Array.Copy(dataIndex, 0, commandMessage, 4, 4);
            Array.Copy(data, 0, commandMessage, headerLength, dataLength);

            return commandMessage;
        }

        protected override ChduWriteResult ParseResult(byte[] result)
        {
            var writeResult = new ChduWriteResult(result);
            ChduBlockDataLength expectDataBytesWritten = data.Length;
            ChduBlockDataLength actualDataBytesWritten = writeResult.DataBytesWritten;

            // ExecuteAsync calls ParseResult before ThrowOnError, so a count mismatch throws here
            // even if the reply also carries a device error code.
            if (expectDataBytesWritten != actualDataBytesWritten)
            {
                throw new GardaVioTransportException($"Write result mismatch: {expectDataBytesWritten} bytes to write, {actualDataBytesWritten} bytes written.");
            }

            return writeResult;
        }
    }
}
