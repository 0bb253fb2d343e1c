/*
 * Shell view model contract exposing the shared snackbar message queue.
 */
using MaterialDesignThemes.Wpf;

namespace CyroRex.Portos.Link.ViewModels
{
	public interface IShellViewModel
	{
		ISnackbarMessageQueue MessageQueue { get; }
	}
}
