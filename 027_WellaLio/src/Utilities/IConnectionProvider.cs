/*
 * Declares uploading a memory stream, either whole or starting at an offset, with optional
 * progress reports and cancellation. Each call returns the final streaming status.
 */
namespace Utilities;

internal interface IConnectionProvider {
  /// <summary>
  /// Uploads the entire stream. The progress reporter may be null.
  /// </summary>
  global::System.Threading.Tasks.Task<global::WellaLio.Core.Data.IMemoryStreamingStatus> UploadMemoryStreamAsync(
    global::System.IO.Stream @stream,
    global::System.IProgress<global::WellaLio.Core.Data.IMemoryStreamingStatus>? @progress,
    global::System.Threading.CancellationToken @cancellationToken);
  /// <summary>
  /// Uploads the same way, starting at the given uint offset.
  /// </summary>
  global::System.Threading.Tasks.Task<global::WellaLio.Core.Data.IMemoryStreamingStatus> UploadMemoryStreamPartAsync(
    global::System.IO.Stream @stream,
    uint @offset,
    global::System.IProgress<global::WellaLio.Core.Data.IMemoryStreamingStatus>? @progress,
    global::System.Threading.CancellationToken @cancellationToken);
}
