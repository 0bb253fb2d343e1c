/*
 * Window abstraction through which the bootstrapper resolves and shows the shell.
 */
namespace CyroRex.Portos.Link.Windows
{
	interface IShell
	{
		void Show();
	}
}
