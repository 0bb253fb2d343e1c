using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Conversions;

/// <summary>
/// A document handed to a printer driver: its media type, the file name it suggests and the
/// writing of its content to a stream.
/// </summary>
internal interface PrintDocument
{
    string MediaType { get; }

    string? SuggestedFileName { get; }

    Task WriteToAsync(Stream destination, CancellationToken cancellationToken);
}
