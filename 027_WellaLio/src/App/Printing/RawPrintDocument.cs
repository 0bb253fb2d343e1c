using App.Serialization;
namespace App.Printing;

using Conversions;
using System.Threading;
using System.Threading.Tasks;

#pragma warning disable 1591 // Missing XML comment for publicly visible type or member

/// <summary>
/// Print data held in a stream; it can be written many times since the position is rewound before
/// each copy.
/// </summary>
internal sealed class RawPrintDocument : PrintDocument, IDisposable
{
	#region Fields

	private readonly bool isOwner;
	private readonly Stream content;
	private bool disposed = false;

	#endregion Fields

	#region Constructors (1)

	public RawPrintDocument(Stream content, bool isOwner, string? suggestedBaseFileName = null)
	{
		this.content = content ?? throw new ArgumentNullException(nameof(content));
		this.isOwner = isOwner;
		// Appends the ".csd" extension; a null or empty base name gives no suggestion.
		SuggestedFileName = String.IsNullOrEmpty(suggestedBaseFileName) ? null : suggestedBaseFileName + ".csd";
	}

	#endregion Constructors

	#region Properties - Metadata (2)

	/// <summary>
	/// Specifies the media type of the content: application/vnd.eks-print-data.escpos.
	/// </summary>
	public string MediaType => "application/vnd.eks-print-data.escpos";

	/// <summary>
	/// Indicates the suggested file name of the content, or null (Nothing in Visual Basic) if no such suggestion exists.
	/// </summary>
	public string? SuggestedFileName { get; }

	#endregion Properties

	#region Methods (2)

	#region Public methods

	public Task WriteToAsync(Stream destination, CancellationToken cancellationToken)
	{
		if (destination == null)
			throw new ArgumentNullException(nameof(destination));

		ThrowIfDisposed();

		cancellationToken.ThrowIfCancellationRequested();

		// Rewinds so repeated writes send the whole content; a stream that cannot seek is copied
		// from its current position.
		if (content.CanSeek)
			content.Position = 0;
		return content.CopyToAsync(destination, 81920 /* from the base class */, cancellationToken);
	}

	#endregion Public methods

	#region Private methods

	private void ThrowIfDisposed()
	{
		if (disposed)
			throw new ObjectDisposedException(GetType().FullName);
	}

	private void Dispose(bool disposing)
	{
		if (!disposed)
		{
			// The stream is disposed only when this document owns it; otherwise the caller keeps
			// responsibility.
			if (disposing && isOwner)
			{
				content.Dispose();
			}
			disposed = true;
		}
	}

	public void Dispose()
	{
		// Do not change this code. Put cleanup code in Dispose(bool disposing) above.
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	#endregion Private methods

	#endregion Methods
}

#pragma warning restore 1591 // Missing XML comment for publicly visible type or member
