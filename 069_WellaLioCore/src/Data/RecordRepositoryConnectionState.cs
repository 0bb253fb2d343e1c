/*
 * Tells whether the record repository is connected; Disconnected is zero.
 */
namespace WellaLio.Core.Data
{
    public enum RecordRepositoryConnectionState
    {
        Disconnected = 0,

        Connected = 1
    }
}
