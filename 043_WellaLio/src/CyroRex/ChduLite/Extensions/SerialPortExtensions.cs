/*
 * Reads exactly one byte from a stream asynchronously; a read returning zero bytes means end of
 * stream, so it throws EndOfStreamException instead of returning a value.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.ChduLite.Extensions
{
    static class SerialPortExtensions
    {
        public static async Task<byte> ReadByteAsync(this Stream self, CancellationToken cancellationToken)
        {
            if (self == null) throw new ArgumentNullException(nameof(self));

            var tmp = new byte[1];
            var read = await self.ReadAsync(tmp, 0, 1, cancellationToken).ConfigureAwait(false);
            if (read == 0) throw new EndOfStreamException();
            return tmp[0];
        }
    }
}
