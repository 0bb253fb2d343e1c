using System.Text;

namespace App.Printing;

/// <summary>
/// Writes ESC/POS commands and lines of text, in the printer's encoding, to a stream that it
/// leaves open.
/// </summary>
internal sealed class EscPosWriter : IDisposable
{
	private const byte LineFeed = 10;

	private readonly Stream stream;
	private bool disposed;

	public EscPosWriter(Stream stream, Encoding encoding, string name)
	{
		this.stream = stream ?? throw new ArgumentNullException(nameof(stream));
		Encoding = encoding ?? throw new ArgumentNullException(nameof(encoding));
		Name = name;
	}

	public Encoding Encoding { get; }

	/// <summary>The kind of output the writer produces, as its creator names it.</summary>
	public string Name { get; }

	public void Write(byte[] data)
	{
		if (data == null)
			throw new ArgumentNullException(nameof(data));
		ThrowIfDisposed();
		stream.Write(data, 0, data.Length);
	}

	public void SendCommand(byte[] command) => Write(command);

	/// <summary>Writes the text and a line feed; null writes an empty line.</summary>
	public void WriteLine(string? text)
	{
		if (!string.IsNullOrEmpty(text))
			Write(Encoding.GetBytes(text));
		ThrowIfDisposed();
		stream.WriteByte(LineFeed);
	}

	private void ThrowIfDisposed()
	{
		if (disposed)
			throw new ObjectDisposedException(nameof(EscPosWriter));
	}

	public void Dispose()
	{
		if (disposed)
			return;
		stream.Flush();
		disposed = true;
	}
}
