/*
 * Maps a transport connection status onto the repository connection state that has the same name.
 */
using System;

using App.Transport;

using Messages;

using WellaLio;
using WellaLio.Core.Data;

namespace CollectionExtensions
{
    internal static class RecordRepositoryExtensions
    {
        public static RecordRepositoryConnectionState ToConnectionState(this ConnectionStatus status)
        {
            switch (status)
            {
                case ConnectionStatus.Disconnected:
                    return RecordRepositoryConnectionState.Disconnected;
                case ConnectionStatus.Connected:
                    return RecordRepositoryConnectionState.Connected;
                default:
                    // Any other status, such as an undefined enum value, throws with the status
                    // value placed between two message strings.
                    throw new NotImplementedException($"{Strings.Ot()}{status}{Strings.p()}");
            }
        }
    }
}
