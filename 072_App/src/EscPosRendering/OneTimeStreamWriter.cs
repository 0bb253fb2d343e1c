/*
 * Base for writers whose content goes to a stream only once: WriteTo checks that the target is
 * writable, marks the writer used under a lock, then calls WriteContent.
 */
using System;
using System.IO;
using Properties = WellaLio.Infrastructure.Printing.Properties;

namespace EscPosRendering
{
	internal abstract class OneTimeStreamWriter : IStreamWriter, IDisposable
	{
		private bool saved;
		private readonly object savedSyncObject;

		protected abstract void WriteContent(Stream stream);

		public OneTimeStreamWriter()
		{
			this.savedSyncObject = new object();
		}

		public void WriteTo(Stream stream)
		{
			if (stream == null)
				throw new ArgumentNullException(nameof(stream));
			if (!stream.CanWrite)
				throw new ArgumentException(Properties.Resources.Stream_IsNotWriteable, nameof(stream));

			// The flag is set before writing, so a failed write still counts as the single use.
			this.LockIfNotSaved();

			this.WriteContent(stream);
		}

		private void LockIfNotSaved()
		{
			lock (this.savedSyncObject)
			{
				if (this.saved)
					throw new InvalidOperationException(Properties.Resources.Can_only_save_once);

				this.saved = true;
			}
		}

		public virtual void Dispose()
		{
		}
	}
}
