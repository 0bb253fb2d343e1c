/*
 * Holds the injected snackbar queue. It builds the title once, from the product version in the
 * executing assembly's file version info.
 */
using MaterialDesignThemes.Wpf;
using System.Diagnostics;
using System.Reflection;

namespace CyroRex.Portos.Link.ViewModels
{
	class ShellViewModel : IShellViewModel
	{
		public ShellViewModel(ISnackbarMessageQueue messageQueue)
		{
			MessageQueue = messageQueue;

			string productVersion = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductVersion;
			Title = $"PORTOS Link v{productVersion}";
		}

		public string Title { get; }

		public ISnackbarMessageQueue MessageQueue { get; }
	}
}
