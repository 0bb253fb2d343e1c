using System;

namespace CyroRex.SerialTransport {

    /// <summary>
    /// The connection side of a transport: the open link to the device, released by Dispose.
    /// </summary>
    public interface ITransportConnection : IDisposable {
    }

}
