/*
 * Inputs for the batch result dialog. The result and title are required and throw when null; the
 * confirmation action name is optional.
 */
using CyroRex.Portos.Link.Business.Models;
using System;

namespace CyroRex.Portos.Link.Business.Services.Interactivity
{
	public sealed class BatchResultDialogOptions
	{
		public BatchResultDialogOptions(IBatchResult batchResult, string title, string? confirmationActionName = null)
		{
			BatchResult = batchResult ?? throw new ArgumentNullException(nameof(batchResult));
			Title = title ?? throw new ArgumentNullException(nameof(title));
			ConfirmationActionName = confirmationActionName;
		}

		public IBatchResult BatchResult { get; }
		public string Title { get; }
		public string? ConfirmationActionName { get; }
	}
}
