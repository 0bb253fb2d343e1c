/*
 * Options for the PLU selection dialog, all settable and optional, including a PLU type.
 */
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Link.Business.Services.Interactivity
{
	public sealed class PluSelectDialogOptions
	{
		public string? Title { get; set; }
		public string? ConfirmationActionName { get; set; }
		public string? CancelActionName { get; set; }
		public PluType? PluType { get; set; }
	}
}
