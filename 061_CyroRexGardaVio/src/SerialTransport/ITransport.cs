using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.SerialTransport {

    /// <summary>
    /// A request/response link to a device.
    /// </summary>
    public interface ITransport : ITransportConnection {

        /// <summary>
        /// Sends the request and reads exactly <paramref name="readLength"/> response bytes.
        /// </summary>
        Task<byte[]> WriteAndReadAsync(byte[] data, long readLength, CancellationToken cancellationToken);

    }

}
