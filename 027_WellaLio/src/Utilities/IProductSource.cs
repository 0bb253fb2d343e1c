/*
 * Provides a cancellable asynchronous lookup of the product's SWID.
 */
namespace Utilities;

internal interface IProductSource {
  /// <param name="cancellationToken">The cancellation token.</param>
  global::System.Threading.Tasks.Task<global::WellaLio.Core.Data.SWID> GetSwidAsync(
    global::System.Threading.CancellationToken @cancellationToken);
}
