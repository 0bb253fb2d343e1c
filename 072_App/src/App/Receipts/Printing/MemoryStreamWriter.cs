/*
 * Wraps an in-memory buffer as a one-time writer that copies all of it to a given stream or a new
 * file. The buffer is disposed with the writer only when the writer owns it, which is what the
 * byte-array constructor sets up.
 */
using EscPosRendering;
using System;
using System.IO;

namespace App.Receipts.Printing
{
	internal class MemoryStreamWriter : OneTimeStreamWriter
	{
		private readonly MemoryStream stream;
		private readonly bool disposeStream;

		public MemoryStreamWriter(byte[] bytes)
			: this(new MemoryStream(bytes), true)
		{
		}

		public MemoryStreamWriter(MemoryStream stream, bool disposeStream)
		{
			this.stream = stream ?? throw new ArgumentNullException(nameof(stream));
			this.disposeStream = disposeStream;
		}

		public virtual void Write(string fileName)
		{
			using (var stream = File.Create(fileName))
			{
				this.WriteTo(stream);
			}
		}

		protected override void WriteContent(Stream stream)
		{
			if (stream == null)
				throw new ArgumentNullException(nameof(stream));

			var oldPosition = this.stream.Position;
			// Copies from offset zero whatever the current position is, then puts the position
			// back.
			this.stream.Position = 0;
			try
			{
				this.stream.CopyTo(stream);
			}
			finally
			{
				this.stream.Position = oldPosition;
			}
		}

		public override void Dispose()
		{
			base.Dispose();

			if (this.disposeStream)
			{
				this.stream.Dispose();
			}
		}

		public byte[] ToBytes()
		{
			return this.stream.ToArray();
		}
	}
}
