// Stand-in for the write reply of the CHDU Lite device library, which isn't available here (see
// DeviceClient): only the member this project reads. The stand-in client never answers, so no reply is made.
using Messages;

namespace BlockStorage;

/// <summary>
/// The reply to one block write: the address the device wrote the block at.
/// </summary>
internal sealed class WriteResponse
{
    private WriteResponse()
    {
    }

    public BlockAddress Address { get; }
}
