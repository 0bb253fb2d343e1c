/*
 * Shows the stock delta confirmation dialog by name, passing the given options through dialog
 * parameters, and reduces the dialog's result to a yes or no answer.
 */
using CyroRex.Portos.Link.Modules.Plus.Dialogs;
using CyroRex.Portos.Link.Modules.Plus.Dialogs.StockDeltaContextConfirmation;
using Prism.Services.Dialogs;

namespace CyroRex.Portos.Link.Modules.Plus;

internal static class IDialogServiceExtensions
{
	public static async Task<bool> ShowStockDeltaContextConfirmationAsync( this IDialogService self, StockDeltaContextConfirmationDialogOptions options )
	{
		if( self is null )
			throw new ArgumentNullException( nameof( self ) );

		if( options is null )
			throw new ArgumentNullException( nameof( options ) );

		var parameters = new DialogParameters()
			.SetStockDeltaContextConfirmationDialogOptions( options );

		// ConfigureAwait(true) resumes on the captured context, so a caller on the UI thread
		// continues there after the dialog closes.
		var confirmResult = await self.ShowDialogAsync( "StockDeltaContextConfirmationDialog", parameters ).ConfigureAwait( true );

		return confirmResult.Result.IsPositive();
	}
}
