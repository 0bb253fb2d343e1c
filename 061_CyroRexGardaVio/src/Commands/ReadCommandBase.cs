/*
 * Shared base for read commands: it builds the 'R' request from an address and a mode, and fixes
 * the reply length and the choice to throw on errors when it is constructed.
 */
using System;
using CyroRex.GardaVio.Helpers;

namespace CyroRex.GardaVio.Commands
{
    internal abstract class ReadCommandBase<TResult> : Command<TResult> where TResult : ChduResult
    {
        private readonly ChduAddress address;
        private readonly ChduReadMode mode;

        public ReadCommandBase(ChduAddress address, ChduReadMode mode, uint dataLength, bool throwOnError)
        {
            this.address = address;
            this.mode = mode;

            // The reply is an 8-byte header plus the data, so 100 data bytes give 108.
            ResponseLength = dataLength + 8;
            DoThrowOnResultError = throwOnError;
        }

        protected sealed override bool DoThrowOnResultError { get; }

        protected sealed override long ResponseLength { get; }

        protected sealed override byte[] ComposeRequestCommand()
        {
            byte[] message = new byte[8];
            message[0] = (byte) 'R';
            message[1] = (byte) mode;
            // Bytes 2 and 3 stay zero, and the address goes through ToLittleEndian and fills bytes
            // 4 to 7.
            Array.Copy(BitConverter.GetBytes(((uint) address).ToLittleEndian()), 0, message, 4, 4);

            return message;
        }
    }
}
