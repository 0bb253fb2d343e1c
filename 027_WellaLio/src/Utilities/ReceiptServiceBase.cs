/*
 * A disposable service that resolves a ReceiptNumberSelector to a receipt number token or to a
 * receipt id.
 */
namespace Utilities;

internal interface ReceiptServiceBase : global::System.IDisposable {
  /// <summary>
  /// Both lookups take the same selector, so the caller chooses the shape of the result, not the
  /// query.
  /// </summary>
  global::System.Threading.Tasks.Task<global::WellaLio.Core.Data.IReceiptNumberToken> FindReceiptNumberTokenAsync(
    global::WellaLio.Core.Services.ReceiptNumberSelector @selector,
    global::System.Threading.CancellationToken @cancellationToken);
  global::System.Threading.Tasks.Task<global::WellaLio.ReceiptId> FindReceiptIdAsync(
    global::WellaLio.Core.Services.ReceiptNumberSelector @selector,
    global::System.Threading.CancellationToken @cancellationToken);
}
