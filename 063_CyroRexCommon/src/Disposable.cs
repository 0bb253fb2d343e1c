/*
 * Base class for the dispose pattern: Dispose and the finalizer both go through Dispose(bool),
 * which runs the subclass cleanup hooks at most once.
 */
using System;

namespace CyroRex.Common
{
	public abstract class Disposable : IDisposable
	{
		#region Fields

		private bool isDisposed;

		#endregion Fields

		#region Methods

		private void Dispose(bool disposing)
		{
			if (!isDisposed)
			{
				// Managed cleanup is skipped on the finalizer path, where other managed objects
				// may already be finalized.
				if (disposing)
				{
					DisposeManaged();
				}

				DisposeUnmanaged();

				isDisposed = true;
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void DisposeManaged()
		{
		}

		protected virtual void DisposeUnmanaged()
		{
		}

		protected void ThrowIfDisposed()
		{
			if (this.isDisposed)
			{
				throw new ObjectDisposedException(GetType().Name);
			}
		}

		~Disposable()
		{
			Dispose(false);
		}

		#endregion Methods
	}
}
