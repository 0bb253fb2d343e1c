/*
 * Caches product information built from the repository's product identifier, and drops the cache
 * whenever the database connection leaves the Connected state. GetProductInfoAsync rebuilds the
 * value on first use or after a reset, and both SWID getters read it from that result. The
 * constructor subscribes to connection state changes and Dispose removes that subscription.
 */
using WellaLio.Core.Data;
using WellaLio.Core.Services;
namespace GarleLia.Results
{
    using App.ValidationRules;
    using Messages;
    using WellaLio;
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using Utilities;

    /// <summary>
    /// Poskytuje informace o produktu a uchovává je v mezipaměti.
    /// </summary>
    internal sealed class ProductInfoProvider : IProductInfoProvider, IProductSource, IDisposable
    {
        private GarleLiaProductInfo? productInfo;
        private readonly IRecordRepository recordRepository;
        private bool disposed;

        /// <summary>
        /// Inicializuje novou instanci s parametry.
        /// </summary>
        /// <param name="recordRepository">Úložiště záznamů.</param>
        public ProductInfoProvider(IRecordRepository recordRepository)
        {
            // A null repository throws here, before any event subscription is made.
            this.recordRepository = recordRepository ?? throw new ArgumentNullException(Strings.GetArgumentNameString());

            this.recordRepository.Connection.StateChanged += new EventHandler<RecordRepositoryConnectionStateChange>(this.OnConnectionStateChanged);
        }

        /// <summary>
        /// Odchytává změnu stavu spojení s databází a podle toho zahazuje uložené informace o produktu.
        /// </summary>
        private void OnConnectionStateChanged(object? sender, RecordRepositoryConnectionStateChange change)
        {
            // Only the Connected state keeps the cache, so any other state makes the next
            // GetProductInfoAsync call query the repository again.
            if (change.NewState == RecordRepositoryConnectionState.Connected)
            {
                return;
            }

            this.productInfo = null;
        }

        /// <summary>
        /// Asynchronně získá informace o produktu.
        /// </summary>
        /// <param name="cancellationToken">Token ke zrušení operace.</param>
        public async Task<GarleLiaProductInfo> GetProductInfoAsync(CancellationToken cancellationToken)
        {
            // The field is read once into a local, so a reset by OnConnectionStateChanged after
            // this point cannot make the method return null. There is no lock, so two concurrent
            // first calls may both query the repository, and the later write wins.
            GarleLiaProductInfo? result = this.productInfo;
            if (result is null)
            {
                ProductId productId = await this.recordRepository.GetProductIdAsync(cancellationToken).ConfigureAwait(false);
                // If the reported name matches and the version is supported, the version is
                // replaced with a fixed version string. Otherwise the identifier is kept exactly
                // as the repository reported it.
                if (productId.Name == Strings.GetTableString2628() && global::CollectionExtensions.ProductInfo.IsSupportedVersion(productId.Version))
                {
                    productId = new ProductId(Strings.GetTableString2628(), Strings.GetProductVersionString());
                }

                // This one assignment stores the new value in the cache and also sets the value to
                // return.
                result = this.productInfo = new GarleLiaProductInfo(Strings.GetTableString2629(), new ProductId(Strings.GetTableString2630(), WellaLio.Constants.PPEKK.Version), productId);
            }

            return result;
        }

        /// <summary>
        /// Asynchronně získá identifikátor softwaru (SWID).
        /// </summary>
        /// <param name="cancellationToken">Token ke zrušení operace.</param>
        public async Task<SWID> GetSwidAsync(CancellationToken cancellationToken)
        {
            GarleLiaProductInfo info = await this.GetProductInfoAsync(cancellationToken).ConfigureAwait(false);
            return info.SWID;
        }

        Task<SWID> ISwIdProvider.GetSwIdAsync(CancellationToken cancellationToken) => this.GetSwidAsync(cancellationToken);

        private void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls do nothing. The event is detached only when
            // disposing is true.
            if (!this.disposed)
            {
                if (disposing)
                {
                    this.recordRepository.Connection.StateChanged -= new EventHandler<RecordRepositoryConnectionStateChange>(this.OnConnectionStateChanged);
                }

                this.disposed = true;
            }
        }

        /// <summary>
        /// Uvolňuje prostředky využívané touto instancí.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
