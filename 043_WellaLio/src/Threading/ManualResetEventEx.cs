/*
 * A manual-reset wait handle that raises Disposed once, on the first explicit Dispose, before the
 * underlying handle is released.
 */
using System;
using System.Threading;

namespace WellaLio.Threading;

internal sealed class ManualResetEventEx : EventWaitHandle
{
	private bool disposed;

	public event EventHandler Disposed;

	public ManualResetEventEx(bool initialState)
		: base(initialState, EventResetMode.ManualReset)
	{
	}

	protected override void Dispose(bool explicitDisposing)
	{
		if (!disposed) {
			if (explicitDisposing) {
				this.Disposed?.Invoke(this, EventArgs.Empty);
			}
			disposed = true;
			base.Dispose(explicitDisposing);
		}
	}
}
