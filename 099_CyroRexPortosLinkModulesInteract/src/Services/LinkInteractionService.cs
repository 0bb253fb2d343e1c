/*
 * Opens the batch result and Plu selection dialogs through Prism's dialog service, one at a time.
 * Each call builds parameters from its options and then waits on a shared async lock. It holds
 * that lock until its dialog closes, so a second request waits for the first dialog. The Plu call
 * returns the chosen Plu on a positive result and null otherwise.
 */
using Nito.AsyncEx;
using CyroRex.Portos.Link.Business.Services.Interactivity;
using CyroRex.Portos.Core.Models;
using Prism.Services.Dialogs;
using static Prism.Services.Dialogs.IDialogParametersExtensions;

namespace CyroRex.Portos.Link.Modules.Interactivity.Services;

/// <summary>
/// Interaction service regarding services which use Prism's <see cref="IDialogService"/>.
/// </summary>
internal class LinkInteractionService : ILinkInteractionService
{
    /// <summary>
    /// Shared by both dialog methods, so a batch result dialog and a Plu selection dialog never
    /// open at the same time through this service.
    /// </summary>
    private readonly AsyncLock locker = new();
    private readonly IDialogService dialogService;

    public LinkInteractionService(IDialogService dialogService)
    {
        this.dialogService = dialogService ?? throw new ArgumentNullException(nameof(dialogService));
    }

    public async Task RaiseBatchResultDialogAsync(BatchResultDialogOptions options, CancellationToken cancellationToken = default)
    {
        if (options is null) throw new ArgumentNullException(nameof(options));

        IDialogParameters dialogParameters = new DialogParameters()
            .SetBatchResultDialogOptions(options);

        // Options are validated and parameters built before waiting. The token only cancels the
        // wait for the lock, because ShowDialogAsync is called without it.
        using var _ = await locker.LockAsync(cancellationToken).ConfigureAwait(true);

        await dialogService.ShowDialogAsync("BatchResultDialogView", dialogParameters)
            .ConfigureAwait(true);
    }

    public async Task<Plu?> RaisePluSelectDialogAsync(PluSelectDialogOptions options, CancellationToken cancellationToken = default)
    {
        if (options is null) throw new ArgumentNullException(nameof(options));

        IDialogParameters dialogParameters = new DialogParameters()
            .SetPluSelectDialogOptions(options);

        using var _ = await locker.LockAsync(cancellationToken).ConfigureAwait(true);

        var result = await dialogService.ShowDialogAsync("PluSelectDialog", dialogParameters)
            .ConfigureAwait(true);

        // GetPlu throws if a positive result lacks the Plu key; the view model adds the key on a
        // positive close with a selection, and its CanCloseDialog requires one.
        return result.Result.IsPositive() ? result.Parameters.GetPlu() : null;
    }
}
