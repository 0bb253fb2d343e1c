/*
 * Wraps a string as a plain-text print document that encodes it on every write, using UTF-8 when
 * no encoding is given. Dispose only sets a flag, after which writes throw, and no file name is
 * suggested.
 */
using Conversions;
using System.Text;
using App.Serialization;
using PrintDocument = Conversions.PrintDocument;

namespace App.Printing;

internal sealed class TextContentStream(
	string text,
	Encoding? encoding = null
) : PrintDocument, IDisposable
{
	private bool disposed = false;

	private readonly string _text = text;
	private readonly Encoding _encoding = encoding ?? Encoding.UTF8;

	public string MediaType => "text/plain";
	public string? SuggestedFileName => null;

	public Task WriteToAsync(Stream target, CancellationToken token)
	{
		if (target == null)
		{
			throw new ArgumentNullException(nameof(target));
		}

		EnsureNotDisposed();

		token.ThrowIfCancellationRequested();

		// Bytes are produced fresh on each call, so repeated writes emit identical output.
		var buffer = _encoding.GetBytes(_text);
		return target.WriteAsync(buffer, 0, buffer.Length, token);
	}

	private void EnsureNotDisposed()
	{
		if (disposed)
		{
			throw new ObjectDisposedException(nameof(TextContentStream));
		}
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	private void Dispose(bool disposing)
	{
		disposed = true;
	}
}
