using System;
using System.IO;
using System.Threading;
using App.Transport;

namespace CashRegisterCache
{
	/// <summary>
	/// The connection state of the resilient transport: Connected after the port opened, Disconnected after a line
	/// error or a failure (with the error kept in <see cref="LastError"/>).
	/// </summary>
	internal partial class ResilientSerialTransport
	{
		private ConnectionStatus state = ConnectionStatus.Disconnected;

		public event EventHandler<StateChange>? StateChanged;

		public event EventHandler<ErrorEventArgs>? Error;

		public ConnectionStatus State => state;

		public Exception? LastError { get; private set; }

		/// <summary>Opens the port now instead of on the first request.</summary>
		public void Open()
		{
			try
			{
				_serialPort.EnsureOpenAsync(CancellationToken.None).GetAwaiter().GetResult();
				RaiseConnected();
			}
			catch (Exception e)
			{
				RaiseFailed(e);
				throw;
			}
		}

		public void Fault(Exception error)
		{
			OnFailure(error ?? throw new ArgumentNullException(nameof(error)));
		}

		private void RaiseConnected()
		{
			if (state == ConnectionStatus.Connected)
				return;

			var previous = state;
			LastError = null;
			state = ConnectionStatus.Connected;
			StateChanged?.Invoke(this, new StateChange(state, previous));
		}

		private void RaiseDisconnected()
		{
			if (state == ConnectionStatus.Disconnected)
				return;

			var previous = state;
			state = ConnectionStatus.Disconnected;
			StateChanged?.Invoke(this, new StateChange(state, previous));
		}

		private void RaiseFailed(Exception error)
		{
			LastError = error;
			RaiseDisconnected();
			Error?.Invoke(this, new ErrorEventArgs(error));
		}
	}
}
