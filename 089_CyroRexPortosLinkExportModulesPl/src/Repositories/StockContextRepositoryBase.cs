/*
 * Wraps synchronous stock-context loading and replacing in tasks, so subclasses implement only the
 * blocking GetAllInternal and ReplaceAllInternal while callers get the asynchronous interface.
 */
using CyroRex.Portos.Link.ExportModules.Plus.Xls.Services;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Link.ExportModules.Plus.Xls.Repositories
{
    internal abstract class StockContextRepositoryBase : IStockContextRepository
    {
        public Task<IStockContext> GetAll(string currencyLabel, CancellationToken cancellationToken)
        {
            // The token only stops the delegate from starting if it is already cancelled; once
            // GetAllInternal is running, it finishes regardless.
            return Task<IStockContext>.Factory.StartNew(() =>
            {
                return GetAllInternal(currencyLabel);
            }, cancellationToken);
        }

        public Task ReplaceAll(IStockContext context, CancellationToken cancellationToken)
        {
            // Exceptions thrown by ReplaceAllInternal surface through the returned task, not at
            // this call.
            return Task.Factory.StartNew(() =>
            {
                ReplaceAllInternal(context);
            }
            , cancellationToken);
        }
        protected abstract IStockContext GetAllInternal(string currencyLabel);
        protected abstract void ReplaceAllInternal(IStockContext context);
    }
}
