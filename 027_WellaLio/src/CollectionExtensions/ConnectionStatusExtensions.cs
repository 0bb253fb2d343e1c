using App.Transport;
using System;
using System.Collections.Generic;

namespace CollectionExtensions;

internal static class ConnectionStatusExtensions
{
	/// <summary>
	/// Only the two connection states A and a are mapped; any other value throws with the status in
	/// the message.
	/// </summary>
	public static global::WellaLio.Core.Data.RecordRepositoryConnectionState ToRecordConnectionState(this ConnectionStatus status)
	{
		if (status == ConnectionStatus.A)
		{
			return global::WellaLio.RecordRepositoryConnectionState.Disconnected;
		}
		if (status == ConnectionStatus.a)
		{
			return global::WellaLio.RecordRepositoryConnectionState.Connected;
		}
		throw new global::System.NotImplementedException(global::Messages.Strings.Ot() + status + global::Messages.Strings.p());
	}
}
