/*
 * Opens the batch result and PLU selection dialogs asynchronously. The PLU dialog completes with a
 * nullable Plu, and both accept a cancellation token.
 */
using CyroRex.Portos.Core.Models;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Link.Business.Services.Interactivity
{
	public interface ILinkInteractionService
	{
		Task RaiseBatchResultDialogAsync(BatchResultDialogOptions options, CancellationToken cancellationToken = default);

		Task<Plu?> RaisePluSelectDialogAsync(PluSelectDialogOptions options, CancellationToken cancellationToken = default);
	}
}
