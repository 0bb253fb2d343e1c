using App.Transport;
using System;
using System.Collections.Generic;

namespace CollectionExtensions;

internal static class ConnectionStatusExtensions
{
	/// <summary>
	/// Only the two plain connection states are mapped; any other value throws with the status in
	/// the message.
	/// </summary>
	public static global::WellaLio.Core.Data.RecordRepositoryConnectionState ToRecordConnectionState(this ConnectionStatus status)
	{
		if (status == ConnectionStatus.Disconnected)
		{
			return global::WellaLio.Core.Data.RecordRepositoryConnectionState.Disconnected;
		}
		if (status == ConnectionStatus.Connected)
		{
			return global::WellaLio.Core.Data.RecordRepositoryConnectionState.Connected;
		}
		throw new global::System.NotImplementedException(global::Messages.Strings.Ot() + status + global::Messages.Strings.p());
	}
}
