/*
 * Main window: uses its view model as the data context, sets sk-SK culture for the thread and for
 * WPF, and focuses the main region once loaded.
 */
using MaterialDesignThemes.Wpf;
using CyroRex.Portos.Link.ViewModels;
using CyroRex.Portos.Link.Windows;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Markup;

namespace CyroRex.Portos.Link
{
	public partial class Shell : Window, IShell
	{
		public Shell(IShellViewModel context)
		{
			InitializeComponent();

			DataContext = context;

			var culture = new CultureInfo("sk-SK");

			Thread.CurrentThread.CurrentCulture = culture;
			Thread.CurrentThread.CurrentUICulture = culture;

			// WPF bindings format values by this Language, not by the thread culture.
			Language = XmlLanguage.GetLanguage(culture.Name);

			Loaded += Shell_Loaded;
		}

		private void Shell_Loaded(object sender, RoutedEventArgs e)
		{
			mainRegionContentControl.Focus();
		}

		void IShell.Show() => Show();
	}
}
